/*
 * Spawns the PlayerCars prefab whose name equals the stored selected car id at the
 * PlayerStartPosition object's position and rotation, then tags and names it Player. Doing this in
 * Awake lets Start methods elsewhere find it by tag.
 */
using UnityEngine;

public class SetSelectedCar : MonoBehaviour {

    GameObject player;
    GameObject playerStartPos;
    Object[] carsArray;

    void Awake()
    {
        playerStartPos = GameObject.FindGameObjectWithTag("PlayerStartPosition");
        carsArray = Resources.LoadAll("PlayerCars", typeof(GameObject));
        string selectedCar = new dbManager().getSelectedCar().carId;
        for (int i = 0; i < carsArray.Length; i++)
        {

            if (selectedCar == carsArray[i].name)
            {

                player = (GameObject)Instantiate(carsArray[i]);
                player.transform.position = playerStartPos.transform.position;
                player.transform.rotation = playerStartPos.transform.rotation;

                player.tag = "Player";
                player.name = "Player";
                break;
            }
        }


    }

}
