/*
 * Start gathers every car tagged Bot and then the Player into one list. Each Update re-sorts that
 * list into race order with RankingCars and redraws the live ranking panel from scratch. Ordering
 * reads each car's LapManager and the shared TrackPath.nodeList: lap count first, then the nearest
 * path node, then distance to the next node. getRacers hands out the same list, so callers see the
 * order as of the last sort.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//Handles car ranking in real time (while driving)

public class RankingSystem : MonoBehaviour
{

    [Header("Rank UI Prefabs")]
    public GameObject ranksContainerPrefab;
    public GameObject rankslinePrefab;
    GameObject ranksline;

    GameObject[] bots;
    GameObject player;
    List<Transform> cars;

    Vector3 parentPos;

    void Start()
    {
        cars = new List<Transform>();
        bots = GameObject.FindGameObjectsWithTag("Bot");

        player = GameObject.FindGameObjectWithTag("Player");

        for (int i = 0; i < bots.Length; i++)
        {

            cars.Add(bots[i].transform);
        }

        // The player is appended last, so before the first sort it ranks behind every bot.
        cars.Add(player.transform);


    }

    void Update()
    {

        RankingCars();


        // Every frame all old rows are destroyed and one new row per car is built from the prefab.
        // Destroy takes effect at the end of the frame.
        DestroyAllChildren(ranksContainerPrefab);

        // Row placement restarts from the prefab's anchored position each frame; rows step 55
        // units down, and the player's row is shifted 10 units right.
        parentPos = rankslinePrefab.GetComponent<RectTransform>().anchoredPosition;

        for (int i = 0; i < cars.Count; i++)
        {

            ranksline = Instantiate(rankslinePrefab);
            Transform rankIcon = ranksline.transform.Find("rankIcon");
            rankIcon.GetComponent<Image>().color = cars[i].GetComponent<RacerColor>().colorIdentity;

            Transform rankNumber = ranksline.transform.Find("rankNumber");
            rankNumber.GetComponent<Text>().text = (i + 1).ToString();

            Transform rankName = ranksline.transform.Find("rankName");
            if (cars[i].CompareTag("Player"))
            {
                rankName.GetComponent<Text>().text = "YOU";
            }
            else
            {
                rankName.GetComponent<Text>().text = cars[i].name;
            }
            rankName.GetComponent<Text>().color = cars[i].GetComponent<RacerColor>().colorIdentity;

            ranksline.transform.name = cars[i].name + "line";
            ranksline.transform.SetParent(ranksContainerPrefab.transform);


            if (i > 0)
            {
                parentPos = new Vector3(parentPos.x, parentPos.y - 55, parentPos.z);
            }

            ranksline.GetComponent<RectTransform>().anchoredPosition = parentPos;
            if (cars[i].CompareTag("Player"))
            {
                ranksline.GetComponent<RectTransform>().anchoredPosition = new Vector3(parentPos.x + 10, parentPos.y, parentPos.z);
            }

        }

    }




    /// <summary>
    /// Bubble sort run from the back of the list to the front, repeated until a full pass makes no
    /// swap. cars[x] moves ahead of cars[x-1] when it has more laps. On the same lap, it moves
    /// ahead when it is nearest a higher node, or, when both share a nearest node, when it is
    /// closer to the node after that one.
    /// </summary>
    private void RankingCars()
    {

        bool ordering = true;
        while (ordering)
        {
            ordering = false;

            for (int x = cars.Count - 1; x > 0; x--)
            {


                // A car with more laps moves ahead of its neighbour regardless of node position.
                if (cars[x].GetComponent<LapManager>().CurrentLap > cars[x - 1].GetComponent<LapManager>().CurrentLap)
                {

                    ordering = true;
                    Transform temp = cars[x - 1];
                    cars[x - 1] = cars[x];
                    cars[x] = temp;

                }
                else if (cars[x].GetComponent<LapManager>().CurrentLap == cars[x - 1].GetComponent<LapManager>().CurrentLap)
                {

                    if (getNearestNode(cars[x]).Equals(getNearestNode(cars[x - 1])))
                    {
                        int p = getNodePosition(getNearestNode(cars[x]));
                        int j = 0;
                        // The next node wraps: for the last node the comparison uses node 0, e.g.
                        // with 20 nodes p=19 gives j=0 and p=7 gives j=8.
                        if (p != TrackPath.nodeList.Count - 1)
                        {
                            j = p + 1;
                        }

                        // Only a strictly shorter distance to the next node swaps; equal distances
                        // leave the pair as is.
                        if (Vector3.Distance(cars[x].position, TrackPath.nodeList[j].position) < Vector3.Distance(cars[x - 1].position, TrackPath.nodeList[j].position))
                        {
                            ordering = true;
                            Transform temp = cars[x - 1];
                            cars[x - 1] = cars[x];
                            cars[x] = temp;
                        }
                    }
                    else if (getNodePosition(getNearestNode(cars[x])) > getNodePosition(getNearestNode(cars[x - 1])))
                    {

                        // The rear car is nearest a higher node, so it moves ahead, except in the
                        // wrap case: the rear car nearest the last node and the front car nearest
                        // node 0. There, two bots swap only when the rear car is closer to node 0.
                        if (getNodePosition(getNearestNode(cars[x])) != TrackPath.nodeList.Count - 1 || getNodePosition(getNearestNode(cars[x - 1])) != 0)
                        {
                            ordering = true;
                            Transform temp = cars[x - 1];
                            cars[x - 1] = cars[x];
                            cars[x] = temp;
                        }
                        else if (cars[x].CompareTag("Bot") && cars[x - 1].CompareTag("Bot"))
                        {
                            if (getNodePosition(getNearestNode(cars[x])) == TrackPath.nodeList.Count - 1 && getNodePosition(getNearestNode(cars[x - 1])) == 0 &&
                            Vector3.Distance(cars[x].position, TrackPath.nodeList[0].position) < Vector3.Distance(cars[x - 1].position, TrackPath.nodeList[0].position))
                            {
                                ordering = true;
                                Transform temp = cars[x - 1];
                                cars[x - 1] = cars[x];
                                cars[x] = temp;
                            }
                        }
                        else if (cars[x].CompareTag("Player") || cars[x - 1].CompareTag("Player"))
                        {
                            // A wrap swap involving the player also needs the player's
                            // LapManager.ActivePoint to be 0, whether the player is the rear car
                            // (first test) or the front car (second test).
                            if (cars[x].CompareTag("Player") &&
                            getNodePosition(getNearestNode(cars[x])) == TrackPath.nodeList.Count - 1 &&
                            getNodePosition(getNearestNode(cars[x - 1])) == 0 &&
                            cars[x].GetComponent<LapManager>().ActivePoint == 0 &&
                            Vector3.Distance(cars[x].position, TrackPath.nodeList[0].position) < Vector3.Distance(cars[x - 1].position, TrackPath.nodeList[0].position))
                            {
                                ordering = true;
                                Transform temp = cars[x - 1];
                                cars[x - 1] = cars[x];
                                cars[x] = temp;
                            }
                            if (cars[x - 1].CompareTag("Player") &&
                            getNodePosition(getNearestNode(cars[x])) == TrackPath.nodeList.Count - 1 &&
                            getNodePosition(getNearestNode(cars[x - 1])) == 0 &&
                            cars[x - 1].GetComponent<LapManager>().ActivePoint == 0 &&
                            Vector3.Distance(cars[x].position, TrackPath.nodeList[0].position) < Vector3.Distance(cars[x - 1].position, TrackPath.nodeList[0].position))
                            {
                                ordering = true;
                                Transform temp = cars[x - 1];
                                cars[x - 1] = cars[x];
                                cars[x] = temp;
                            }
                        }
                    }
                }
            }

        }

    }

    /// <summary>
    /// Linear search for the node's index in TrackPath.nodeList; a node not in the list gets 0, the
    /// same as the first node.
    /// </summary>
    int getNodePosition(Transform node)
    {
        for (int i = 0; i < TrackPath.nodeList.Count; i++)
        {
            if (TrackPath.nodeList[i].Equals(node))
            {
                return i;
            }
        }
        return 0;
    }


    void DestroyAllChildren(GameObject parent)
    {
        // GetComponentsInChildren includes the parent's own Transform, which is skipped so only
        // the rows are destroyed.
        Transform[] children = parent.GetComponentsInChildren<Transform>();
        foreach (Transform child in children)
        {
            if (!child.Equals(parent.transform))
            {
                Destroy(child.gameObject);
            }
        }
    }

    //returns the nearest node of a certain object
    Transform getNearestNode(Transform obj)
    {
        // With an empty nodeList no node beats infinity and null is returned.
        Transform nearestObj = null;

        //infinity
        float minDist = Mathf.Infinity;

        //store car position
        Vector3 currentPos = obj.position;

        //find nearest node
        foreach (Transform t in TrackPath.nodeList)
        {
            float dist = Vector3.Distance(t.position, currentPos);
            // Ties keep the earlier node, since only a strictly smaller distance replaces it.
            if (dist < minDist)
            {
                nearestObj = t;
                minDist = dist;
            }

        }

        return nearestObj;

    }

    public List<Transform> getRacers()
    {
        // Returns the live list itself, not a copy.
        return cars;
    }

}
