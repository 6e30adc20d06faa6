/*
 * Runs the car picker: every PlayerCars prefab is spawned as a frozen preview under this object,
 * only the one matching dbManager's selected car id is shown, and the arrow buttons step through
 * them. currentCar is the index on display and selectedCarIndex the stored choice. Start and
 * switchCar call setUiDynamic to refresh the arrows, star counter, lock and checkmark, and
 * selectCar writes the displayed car back through dbManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// carStars is the star total setUiDynamic requires before the car unlocks; isSelected is compared
/// with the string "true".
/// </summary>
public class CarClass {

    public string carId;
    public int carStars;
    public string isSelected;
}

public class CarSelection : MonoBehaviour
{

    public Text starsNeeded;

    public Image imgStar;
    public Image imgLock;
    public Image imgCheckmark;

    Object[] carsArray;
    GameObject[] carModels;
    /// <summary>
    /// Both indexes start at the stored car's index, or stay 0 if no prefab name matches it.
    /// </summary>
    int selectedCarIndex;
    int currentCar;

    AudioSource menuMusic;

    void Awake()
    {
        

        carsArray = Resources.LoadAll("PlayerCars", typeof(GameObject));
        carModels = new GameObject[carsArray.Length];

        menuMusic = GameObject.FindGameObjectWithTag("music").GetComponent<AudioSource>();
        menuMusic.volume = PlayerPrefs.GetFloat("musicVolume");

        

    }

    void Start()
    {

        for (int i = 0; i < carsArray.Length; i++)
        {

            // Previews sit at this object's position with a kinematic Rigidbody and their scripts
            // disabled, so they stay still as display models.
            GameObject temp = (GameObject)Instantiate(carsArray[i]);

            temp.transform.position = transform.position;
            temp.GetComponent<Rigidbody>().isKinematic = true;
            MonoBehaviour[] scripts = temp.GetComponents<MonoBehaviour>();

            foreach (MonoBehaviour s in scripts)
            {

                if (s.GetType() != typeof(Transform) && s.GetType() != typeof(Rigidbody))
                {
                    s.enabled = false;
                }

            }

            Vector3 camPos = Camera.main.transform.position;
            // Faces the camera on the horizontal plane only, then takes 55 degrees off the yaw,
            // e.g. a yaw of 90 ends at 35.
            temp.transform.LookAt(new Vector3(camPos.x, temp.transform.position.y, camPos.z));
            temp.transform.eulerAngles = new Vector3(temp.transform.eulerAngles.x, (temp.transform.eulerAngles.y - 55), temp.transform.eulerAngles.z);

            // Drops the (Clone) suffix that Instantiate adds, since selectCar and setUiDynamic
            // look cars up in dbManager by this name.
            temp.name = carsArray[i].name;

            if (new dbManager().getSelectedCar().carId.Equals(carsArray[i].name))
            {
                temp.SetActive(true);

                selectedCarIndex = i;
                
                currentCar = i;
            }
            else
            {

                temp.SetActive(false);


            }

            carModels[i] = temp;
            carModels[i].GetComponent<CarController>().mobileInput = false;

            carModels[i].transform.SetParent(transform);
        }


        //handling buttons
        GameObject.Find("NextB").GetComponent<Button>().onClick.AddListener(delegate { switchCar(1); });
        GameObject.Find("PreviousB").GetComponent<Button>().onClick.AddListener(delegate { switchCar(-1); });
        GameObject.Find("SelectB").GetComponent<Button>().onClick.AddListener(selectCar);
        GameObject.Find("StartB").GetComponent<Button>().onClick.AddListener(startGame);


        setUiDynamic();
    }

    void selectCar()
    {


        // Skips the write when the displayed car is already stored; otherwise the checkmark turns
        // green at once.
        if (currentCar != selectedCarIndex)
        {

            new dbManager().selectCar(carModels[currentCar].name);

            imgCheckmark.color = new Color(0.2f, 0.79f, 0.2f);

            selectedCarIndex = currentCar;

        }

    }

    /// <summary>
    /// No bounds check: currentCar stays within carModels only because setUiDynamic disables
    /// PreviousB at index 0 and NextB at the last index.
    /// </summary>
    void switchCar(int step)
    {
        carModels[currentCar].SetActive(false);

        currentCar += step;

        carModels[currentCar].SetActive(true);
        setUiDynamic();

    }

    void setUiDynamic()
    {

        //handling arrows dynamic UI and prevent impossible actions
        if (currentCar == 0)
        {
            // At either end of the list the matching arrow is disabled and dimmed to alpha 0.6;
            // with a single car both arrows are disabled.
            GameObject.Find("PreviousB").GetComponent<Button>().interactable = false;
            GameObject.Find("PreviousB").transform.Find("ImageArrow").GetComponent<Image>().color = new Color(1.0f, 0.785f, 0.0f, 0.6f);
        }
        else
        {

            GameObject.Find("PreviousB").GetComponent<Button>().interactable = true;
            GameObject.Find("PreviousB").transform.Find("ImageArrow").GetComponent<Image>().color = new Color(1.0f, 0.785f, 0.0f, 1.0f);
        }

        if (currentCar == carModels.Length - 1)
        {
            GameObject.Find("NextB").GetComponent<Button>().interactable = false;
            GameObject.Find("NextB").transform.Find("ImageArrow").GetComponent<Image>().color = new Color(1.0f, 0.785f, 0.0f, 0.6f);
        }
        else
        {

            GameObject.Find("NextB").GetComponent<Button>().interactable = true;
            GameObject.Find("NextB").transform.Find("ImageArrow").GetComponent<Image>().color = new Color(1.0f, 0.785f, 0.0f, 1.0f);

        }

        //handling lock dynamic UI
        CarClass carClassed = new dbManager().getCarByID(carModels[currentCar].name);
        int playerTotalStars = new dbManager().getTotalScore();

        //checking if lock is necessary
        if (carClassed.carStars <= 0)
        {
            imgStar.gameObject.SetActive(false);
            starsNeeded.gameObject.SetActive(false);

        }
        else
        {
            imgStar.gameObject.SetActive(true);
            starsNeeded.gameObject.SetActive(true);

            if (carClassed.carStars > 0 && playerTotalStars < carClassed.carStars)
            {

                // Progress is capped at the requirement: 5 stars against 8 reads 5/8, and 12
                // against 8 reads 8/8.
                starsNeeded.text = playerTotalStars + "/" + carClassed.carStars;

            }
            else if (carClassed.carStars > 0 && playerTotalStars >= carClassed.carStars)
            {
                starsNeeded.text = carClassed.carStars + "/" + carClassed.carStars;
            }

        }

        // At or above carStars the lock hides, SelectB is enabled, and the checkmark is green for
        // the stored car and grey otherwise. Below carStars SelectB is disabled, so selectCar
        // can't store a locked car.
        if (playerTotalStars >= carClassed.carStars)
        {
            imgLock.gameObject.SetActive(false);
            imgCheckmark.gameObject.SetActive(true);
            GameObject.Find("SelectB").GetComponent<Button>().interactable = true;

            if (carClassed.isSelected == "true")
            {
                imgCheckmark.color = new Color(0.2f, 0.79f, 0.2f);
            }
            else
            {
                imgCheckmark.color = new Color(0.62f, 0.62f, 0.62f);
            }

        }
        else
        {
            imgLock.gameObject.SetActive(true);
            imgCheckmark.gameObject.SetActive(false);
            GameObject.Find("SelectB").GetComponent<Button>().interactable = false;
        }

    }

    public void MenuBack()
    {
        SceneManager.LoadScene("Menu");

    }

    void startGame()
    {

        SceneManager.LoadScene("Loading");

    }

}
