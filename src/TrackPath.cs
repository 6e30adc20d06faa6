/*
 * In Awake, shows the player's recorded time for the current track, or the best time when the
 * player time is "none". It also fills the static nodeList that RankingSystem and RespawnPlayer
 * use as the track path.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TrackPath : MonoBehaviour
{
    public static List<Transform> nodeList;

    //Used to load path points only once
    [Header("Used to load path points only once")]
    public GameObject path;

    void Awake()
    {

        dbManager db = new dbManager();
        TrackClass track = db.getTrackDataByID(SceneManager.GetActiveScene().name);

        if (track.playertime == "none")
        {
            // Times are stored as three comma-separated parts and shown as a:b.c; e.g. 1,23,456
            // becomes 1:23.456.
            string[] timeParts = track.besttime.Split(',');
            GameObject.FindGameObjectWithTag("bestlaptime").GetComponent<Text>().text = timeParts[0] + ":" + timeParts[1] + "." + timeParts[2];
        }
        else
        {
            string[] timeParts = track.playertime.Split(',');
            GameObject.FindGameObjectWithTag("bestlaptime").GetComponent<Text>().text = timeParts[0] + ":" + timeParts[1] + "." + timeParts[2];
        }

        if (path != null)
        {
            Transform[] pathTransforms = path.GetComponentsInChildren<Transform>();
            nodeList = new List<Transform>();

            // Nodes are the path's descendants in GetComponentsInChildren order, minus the root;
            // only an instance with path assigned replaces the list.
            for (int i = 0; i < pathTransforms.Length; i++)
            {
                if (pathTransforms[i] != path.transform)
                {
                    nodeList.Add(pathTransforms[i]);
                }
            }
        }
    }

}
