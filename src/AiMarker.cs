/*
 * Puts one UI marker over each object tagged Bot, tinted with that bot's RacerColor, and keeps it
 * there on screen. Start pairs bots[i] with markers[i] by index, so both arrays keep the same
 * length and order. LateUpdate moves each marker to the screen point 3 units above its bot and
 * hides it when the bot leaves the camera view. disableMarkers hides them all, though a later
 * LateUpdate shows visible ones again while this component still runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class AiMarker : MonoBehaviour {
    public GameObject markerPref;

    GameObject player;
    GameObject[] bots;
    GameObject[] markers;

    // Use this for initialization
    void Start() {
        bots = GameObject.FindGameObjectsWithTag("Bot");
        player = GameObject.FindGameObjectWithTag("Player");
        markers = new GameObject[bots.Length];
        for (int i = 0; i < bots.Length; i++) {
            markers[i] = Instantiate(markerPref);
            markers[i].GetComponent<Image>().color = bots[i].GetComponent<RacerColor>().colorIdentity;
            // The marker tracks a point 3 world units above the bot's pivot, converted to screen
            // pixels.
            Vector3 pos = Camera.main.WorldToScreenPoint(new Vector3(bots[i].transform.position.x, bots[i].transform.position.y + 3.0f, bots[i].transform.position.z));
            markers[i].transform.position = pos;
            // SetParent keeps the world position just set, since worldPositionStays defaults to
            // true.
            markers[i].transform.SetParent(GameObject.FindGameObjectWithTag("GameUiCanvas").transform);
        }
    }

    //must run late than Camera perspective change
    void LateUpdate() {
        for (int i = 0; i < bots.Length; i++) {
            Vector3 pos = Camera.main.WorldToScreenPoint(new Vector3(bots[i].transform.position.x, bots[i].transform.position.y + 3.0f, bots[i].transform.position.z));
            markers[i].transform.position = pos;

            Vector3 viewportPos = Camera.main.WorldToViewportPoint(bots[i].transform.position);
            // z > 0 means the bot is in front of the camera; points behind it can still project
            // inside 0..1. The test uses the bot's pivot, not the raised marker point.
            bool inScreen = viewportPos.z > 0 && viewportPos.x > 0 && viewportPos.x < 1 && viewportPos.y > 0 && viewportPos.y < 1;
            if (inScreen) {
                markers[i].SetActive(true);
            } else {
                markers[i].SetActive(false);
            }
        }
    }

    public void disableMarkers() {
        for (int i = 0; i < bots.Length; i++) {
            markers[i].SetActive(false);
        }
    }

}
