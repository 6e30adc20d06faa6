/*
 * Publishes the inspector lap count as the static RACELAPS on Awake.
 */
using UnityEngine;

public class RaceMain : MonoBehaviour {

    public static int RACELAPS;
    public int RaceLapsCount = 3;
	void Awake () {
        RACELAPS = RaceLapsCount;
	}
}
