/*
 * Fills the end-of-race panel from the player's LapManager: one row per racer in RacersList order
 * with rank, name and color, the player's finishing place, the stars stored for this track, and
 * the Continue, Restart and Menu button handlers. Start runs once, so the panel is built only if
 * IsRaceOver is already true when this component starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class RaceOver : MonoBehaviour
{

    GameObject finalRanksPanel;
    public GameObject raceOverCont;
    public GameObject finalRanksLinePrefab;
    public Sprite starOn;
    GameObject ranksline;

    public Sprite firstRankMedal;
    public Sprite secondRankMedal;

    void Start()
    {
        if (GameObject.FindGameObjectWithTag("Player").GetComponent<LapManager>().IsRaceOver)
        {
            raceOverCont.SetActive(true);
            finalRanksPanel = GameObject.Find("RanksContainer");

            List<Transform> racers = GameObject.FindGameObjectWithTag("Player").GetComponent<LapManager>().RacersList;


            // Rows start at the prefab's own anchored position and each later row sits 66 units
            // lower, so the third row is at y-132.
            Vector3 parentPos = finalRanksLinePrefab.GetComponent<RectTransform>().anchoredPosition;

            int playerRank = -1;
            for (int i = 0; i < racers.Count; i++)
            {

                ranksline = Instantiate(finalRanksLinePrefab);

                Image rankIcon = ranksline.transform.Find("rankIcon").GetComponent<Image>();
                
                // Only ranks 1 and 2 get medal sprites; lower ranks keep the prefab's icon.
                if (i + 1 == 1)
                {
                    rankIcon.sprite = firstRankMedal;
                }

                if (i + 1 == 2)
                {
                    rankIcon.sprite = secondRankMedal;
                }

                Transform rankNumber = ranksline.transform.Find("rankNumber");
                rankNumber.GetComponent<Text>().text = (i + 1).ToString();

                Transform rankName = ranksline.transform.Find("rankName");
                if (racers[i].CompareTag("Player"))
                {
                    rankName.GetComponent<Text>().text = "You !";
                    // playerRank stays -1 if no racer carries the Player tag.
                    playerRank = i + 1;
                }
                else
                {
                    rankName.GetComponent<Text>().text = racers[i].name;
                }

                // Every racer needs a RacerColor, whose colorIdentity tints the name.
                rankName.GetComponent<Text>().color = racers[i].GetComponent<RacerColor>().colorIdentity;

                ranksline.transform.name = racers[i].name + "line";
                ranksline.transform.SetParent(finalRanksPanel.transform);

                if (i > 0)
                {
                    parentPos = new Vector3(parentPos.x, parentPos.y - 66, parentPos.z);
                }
                ranksline.GetComponent<RectTransform>().anchoredPosition = parentPos;

            }


            GameObject.Find("InfoTitle").GetComponent<Text>().text = "You have finished the race at #" + playerRank + " place !";


            // Stars come from the stored record for the track named like the active scene. Each
            // threshold lights one more image, so 2 stars turn star1 and star2 to starOn and leave
            // star3 unchanged.
            int starsGot = new dbManager().getTrackDataByID(SceneManager.GetActiveScene().name).trackstars;

            if (starsGot >= 1)
            {
                GameObject.Find("star1").GetComponent<Image>().sprite = starOn;
            }
            if (starsGot >= 2)
            {
                GameObject.Find("star2").GetComponent<Image>().sprite = starOn;
            }
            if (starsGot >= 3)
            {
                GameObject.Find("star3").GetComponent<Image>().sprite = starOn;
            }

            //handling buttons
            Transform detailsContainer = raceOverCont.transform.Find("Content");
            detailsContainer = detailsContainer.transform.Find("DetailsContainer");
            // Handlers are attached in code, on buttons under Content/DetailsContainer of
            // raceOverCont.
            detailsContainer.Find("ContinueB").GetComponent<Button>().onClick.AddListener(Continue);
            detailsContainer.Find("RestartB").GetComponent<Button>().onClick.AddListener(RestartGame);
            detailsContainer.Find("MenuB").GetComponent<Button>().onClick.AddListener(MenuBack);
        }
    }

    public void Continue()
    {
        SceneManager.LoadScene("SelectLevel");
    }

    public void RestartGame()
    {

        // Puts the current scene name into LevelSelection.selectedLevel, then loads the Loading
        // scene.
        LevelSelection.selectedLevel = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene("Loading");

    }

    public void MenuBack()
    {
        SceneManager.LoadScene("Menu");
    }

}
