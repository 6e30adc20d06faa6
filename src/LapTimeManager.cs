/*
 * Runs the lap clock in static fields and shows it in three Text labels. Update adds ten units per
 * second to milliCount, so that field counts tenths, carrying into seconds at 10 and into minutes
 * at 60. getPlayerTimeString returns a zero-padded "mm,ss,t", so 1 min 5 s 3 tenths gives
 * "01,05,3".
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class LapTimeManager : MonoBehaviour {

    Text minText;
    Text secText;
    Text milliText;

    /// <summary>
    /// Static so LapManager can read and reset them at each new lap.
    /// </summary>
    public static int minCount = 0;
    public static int secCount = 0;
    public static float milliCount = 0.0f;

    // Use this for initialization
    void Start () {
        minText = GameObject.Find("MinLapTime").GetComponent<Text>();
        secText = GameObject.Find("SecLapTime").GetComponent<Text>();
        milliText = GameObject.Find("MilSecLapTime").GetComponent<Text>();
    }
	
	// Update is called once per frame
	void Update () {
        milliCount += Time.deltaTime * 10;
        milliText.text = string.Empty + (int)milliCount;
        // The carry sets milliCount to 0, dropping any overshoot past 10 in this frame.
        if (milliCount >= 10) {
            milliCount = 0;
            secCount++;
        }
        if (secCount <= 9) {
            secText.text = "0" + secCount + ".";
        } else {
            secText.text = string.Empty + secCount + ".";
        }
        if (secCount >= 60) {
            secCount = 0;
            minCount++;
        }
        if (minCount <= 9) {
            minText.text = "0" + minCount + ":";
        } else {
            minText.text = string.Empty + minCount + ":";
        }
    }

    public static string getPlayerTimeString() {
        string sec = null;
        string min = null;
        //min+","+sec+","+mil
        if (secCount <= 9) {
            sec = "0" + secCount;
        } else {
            sec = string.Empty + secCount;
        }
        if (minCount <= 9) {
            min = "0" + minCount;
        } else {
            min = string.Empty + minCount;
        }
        return min + "," + sec + "," + (int)milliCount;
    }

}
