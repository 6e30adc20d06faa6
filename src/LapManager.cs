/*
 * Tracks lap progress for the car it sits on, with behaviour chosen by the object's tag. For the
 * Player it follows TrackPath.nodeList through activePoint, counts laps, records lap times and
 * warns about the wrong direction. After the final lap it stops the race: it disables ranking,
 * countdown, markers and every car controller, stores rank and stars through dbManager, and
 * enables RaceOver. For a Bot it copies the node count from BotCarController each frame and counts
 * laps on passes through node 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LapManager : MonoBehaviour {

    /*
     * Use this script with:
     * - nodelist in the TrackPath obj
     * -Active point 1 instead of 0
     * 
    */

    bool isRaceOver;
    List<Transform> racers;
    Text lapShowUI;
    GameObject lapInfoUI;

    List<Transform> nodeList;
    /// <summary>
    /// Index of the next node the player must touch; it starts at 1, so node 0 is reached only
    /// after a full circuit.
    /// </summary>
    int activePoint;
    int distanceCrossed;

    int currentLap = 1;

    [Header("Bot Track check points")]
    public GameObject lapCompleteCP;
    /// <summary>
    /// Set when a bot's lap is counted at node 0; any trigger exit clears it.
    /// </summary>
    bool isColliding;
    int lapCount;

    // Use this for initialization
    void Start () {
        if (CompareTag("Player")) {
            lapInfoUI = GameObject.Find("lapInfoLabel");
            lapInfoUI.SetActive(false);

            lapShowUI = GameObject.Find("lapTextUi").GetComponent<Text>();
			nodeList = TrackPath.nodeList;
			activePoint = 1;
			distanceCrossed = 1;
			lapShowUI.text = currentLap + "/" + RaceMain.RACELAPS;
        }else if (CompareTag("Bot")){
            isColliding = false;
        }
	}

	void OnTriggerEnter (Collider other){
        if (CompareTag("Player")) {
            // Only the active node counts, so the player must touch nodes in order.
            if (other.transform != nodeList[activePoint]) { return; }
            if (activePoint < nodeList.Count - 1) {
                // Touching node 0 is the lap line; touching the last node wraps activePoint to 0.
                if (activePoint == 0) {
                    // Example with 3 laps: crossing on lap 1 or 2 starts lap 2 or 3 and resets the
                    // lap clock, and crossing on lap 3 ends the race.
                    if (currentLap < RaceMain.RACELAPS) {
                        currentLap++;
                        // Runs before the clock reset so it compares the lap just finished.
                        manageLapTime();
                        LapTimeManager.minCount = 0;
                        LapTimeManager.secCount = 0;
                        LapTimeManager.milliCount = 0.0f;

                        if (currentLap < RaceMain.RACELAPS) { StartCoroutine(showLapInfo("New Lap !")); }
                        if(currentLap == RaceMain.RACELAPS) { StartCoroutine(showLapInfo("Last Lap !")); }
                        lapShowUI.text = currentLap + "/" + RaceMain.RACELAPS;
                        
                    } else {
                        //race is over did all laps, now check for top 3 positions etc etc (in RaceOver script)
                        manageLapTime();
                        isRaceOver = true;

                        GameObject script = GameObject.FindGameObjectWithTag("trackscripts");

                        script.GetComponent<SoundManager>().raceOverPlayMusic();
                        racers = script.GetComponent<RankingSystem>().getRacers();
                        script.GetComponent<RankingSystem>().enabled = false;
                        script.GetComponent<CountDown>().LapTimer.SetActive(false);
                        script.GetComponent<CountDown>().enabled = false;
                        script.GetComponent<AiMarker>().disableMarkers();

                        gameObject.GetComponent<RespawnPlayer>().enabled = false;
                        gameObject.GetComponent<CarController>().forceBrake();
                        gameObject.GetComponent<CarController>().enabled = false;

                        // 1-based position in RankingSystem's list; IndexOf gives −1 when the
                        // player is missing, which makes it 0.
                        int playerRank = racers.IndexOf(gameObject.transform)+1;
                        dbManager db = new dbManager();
                        TrackClass tclass = db.getTrackDataByID(SceneManager.GetActiveScene().name);

                        //if higher rank player got, update to db
                        if (playerRank < tclass.rank) {
                            db.updateRank(tclass.trackid, playerRank);
                            if (playerRank == 2) { tclass.trackstars++; }
                            if (playerRank == 1) { tclass.trackstars += 2; }
                            db.updateStars(tclass.trackid, tclass.trackstars);
                        }

                        for (int i = 0; i < racers.Count; i++) {
                            if (!racers[i].CompareTag("Player")) {
                                racers[i].GetComponent<BotCarController>().forceStopWheels();
                                racers[i].GetComponent<BotCarController>().enabled = false;
                            }
                        }

                        script.GetComponent<RaceOver>().enabled = true;
                    }
                }
                activePoint++;
            } else {
                activePoint = 0;
            }
            distanceCrossed++;
            //update distance crossed var /bot to show player how many balls crossed, so bot can choose a direction, left or right
        }else if (CompareTag("Bot")) {
            // distanceCrossed is overwritten from BotCarController in the next Update, so writes
            // here last only until then.
            if (isColliding && other.gameObject.Equals(TrackPath.nodeList[0].gameObject)) {
                distanceCrossed = 0;
                return;
            }
            // A bot lap counts on entering node 0 after crossing at least nodeList.Count − 1
            // nodes. lapCount stops at RACELAPS + 1, and reaching it disables the bot's driving
            // controller: with 3 laps, the count goes 1, 2, 3 and the pass that makes it 4 stops
            // the bot.
            if (other.gameObject.Equals(TrackPath.nodeList[0].gameObject) && distanceCrossed >= TrackPath.nodeList.Count-1) {
                isColliding = true;
                if(lapCount <= RaceMain.RACELAPS) {
                    lapCount++;
                }
                if(lapCount > RaceMain.RACELAPS) {
                    gameObject.GetComponent<BotCarController>().enabled = false;
                }
            }

            distanceCrossed++;
        }
	}

    IEnumerator showLapInfo(string text) {
        lapInfoUI.GetComponent<Text>().text = text;
        lapInfoUI.SetActive(true);
        yield return new WaitForSeconds(2.5f);
        lapInfoUI.SetActive(false);
    }

    void Update() {
        if (CompareTag("Bot")) {
            distanceCrossed = GetComponent<BotCarController>().DistanceCrossed;
        }
        if (CompareTag("Player")) {
			// dir is the cosine between the heading and the direction to the next node. Below
			// −0.42, more than about 115 degrees off, the warning shows, and activeSelf keeps it
			// from restarting while a message is up.
			float dir = Vector3.Dot(transform.forward, (nodeList[activePoint].position - transform.position).normalized);
            if (dir < -0.42f) {
                if (!lapInfoUI.activeSelf) { StartCoroutine(showLapInfo("Wrong direction !")); }
            }
        }
    }

    void OnTriggerExit() {
        if (CompareTag("Bot")) {
            isColliding = false;
        }
    }

    public int CurrentLap {
        get {
            if (CompareTag("Player")) { return currentLap; }
            if (CompareTag("Bot")) {
                // For a bot this never returns less than 1; any other tag gets 0.
                if(lapCount > 0) { return lapCount; }
                return 1;
            }
            return 0;
        }
    }

    public int ActivePoint {
        get {
            if (CompareTag("Player")) { return activePoint; }
            // Bots have no activePoint, so they get −1.
            return -1;
        }
    }

    public bool IsRaceOver {
        get {
            return isRaceOver;
        }
    }

    public List<Transform> RacersList {
        get {
            return racers;
        }
    }

    public int DistanceCrossed {
        get {
            return distanceCrossed;
        }
    }

    /// <summary>
    /// Compares the finished lap with the stored player time, or with the track's best time while
    /// the player time is "none". The fields are compared in order: minutes, then seconds, then
    /// tenths. A faster lap stores the new time and updates the best-lap label, and in the "none"
    /// case it also adds one star.
    /// </summary>
    private void manageLapTime() {
        dbManager db = new dbManager();
        TrackClass tclass = db.getTrackDataByID(SceneManager.GetActiveScene().name);
        int[] tempBest = null;

        if (tclass.playertime == "none") {
            tempBest = tclass.getTimeIntSplited(tclass.besttime);
        } else {
            tempBest = tclass.getTimeIntSplited(tclass.playertime);
        }

        if (tempBest != null) {
            // Example: 1:05.3 beats 1:07.0 on seconds; 1:05.3 against 1:05.7 is decided by the
            // third field.
            if (LapTimeManager.minCount < tempBest[0] || (LapTimeManager.minCount == tempBest[0] && LapTimeManager.secCount < tempBest[1]) || (LapTimeManager.minCount == tempBest[0] && LapTimeManager.secCount == tempBest[1] && LapTimeManager.milliCount < tempBest[2])) {
                if (tclass.playertime == "none") {
                    tclass.trackstars++;
                    db.updateStars(tclass.trackid, tclass.trackstars);
                }

                db.updatePlayerTime(tclass.trackid, LapTimeManager.getPlayerTimeString());
                string[] timestr = LapTimeManager.getPlayerTimeString().Split(',');
                GameObject.FindGameObjectWithTag("bestlaptime").GetComponent<Text>().text = timestr[0] + ":" + timestr[1] + "." + timestr[2];
            }
        }
    }
}
