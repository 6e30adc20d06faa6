/*
 * Runs the pre-race start sequence. After half a second it shows 3, 2, 1 and Go, each with a
 * sound, the matching start-light lamps and a one-second wait. At Go it turns on the lap timer and
 * enables the player's CarController and every bot's BotCarController. Cars whose controllers
 * start disabled stay still until then. LapTimer exposes the timer object to other scripts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CountDown : MonoBehaviour {

    public GameObject countDownUI;
    public GameObject lapTimer;

    GameObject startLights;
    AudioSource countDown;
    AudioSource countReady;

    GameObject[] bots;
    GameObject carObj;

    // Use this for initialization
    void Start() {
        startLights = GameObject.Find("startLights");
        countDown = GameObject.Find("countDown").GetComponent<AudioSource>();
        countReady = GameObject.Find("countReady").GetComponent<AudioSource>();
        // Both sounds play at half the stored soundFx volume; GetFloat returns 0 when the key is
        // absent, which mutes them.
        countDown.volume = PlayerPrefs.GetFloat("soundFx") / 2;
        countReady.volume = PlayerPrefs.GetFloat("soundFx") / 2;

        // The coroutine runs only up to its first wait before returning here, so bots and carObj
        // are filled in before it uses them.
        StartCoroutine(CountStart());
        bots = GameObject.FindGameObjectsWithTag("Bot");
        carObj = GameObject.FindGameObjectWithTag("Player");
        StopCoroutine(CountStart());
    }

    IEnumerator CountStart() {
        yield return new WaitForSeconds(0.5f);
        countDownUI.GetComponent<Text>().text = "3";
        countDown.Play();
        countDownUI.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        countDownUI.SetActive(false);
        // Lamps are found by child name under startLights, so renaming one breaks the sequence at
        // that step.
        startLights.transform.Find("redLamp").gameObject.SetActive(false);
        startLights.transform.Find("redLamp2").gameObject.SetActive(false);

        countDownUI.GetComponent<Text>().text = "2";
        countDown.Play();
        startLights.transform.Find("orangeLamp").gameObject.SetActive(true);
        startLights.transform.Find("orangeLamp2").gameObject.SetActive(true);
        countDownUI.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        countDownUI.SetActive(false);
        startLights.transform.Find("orangeLamp").gameObject.SetActive(false);
        startLights.transform.Find("orangeLamp2").gameObject.SetActive(false);

        countDownUI.GetComponent<Text>().text = "1";
        countDown.Play();
        startLights.transform.Find("yellowLamp").gameObject.SetActive(true);
        startLights.transform.Find("yellowLamp2").gameObject.SetActive(true);
        countDownUI.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        countDownUI.SetActive(false);
        startLights.transform.Find("yellowLamp").gameObject.SetActive(false);
        startLights.transform.Find("yellowLamp2").gameObject.SetActive(false);

        countDownUI.GetComponent<Text>().text = "Go !";
        // The pale green colour stays on the Text after the sequence ends.
        countDownUI.GetComponent<Text>().color = new Color(0.65f,1.0f,0.65f);
        countReady.Play();
        startLights.transform.Find("greenLamp").gameObject.SetActive(true);
        startLights.transform.Find("greenLamp2").gameObject.SetActive(true);
        countDownUI.SetActive(true);

        lapTimer.SetActive(true);

        // The timer and all controllers switch on in the same frame as Go.
        carObj.GetComponent<CarController>().enabled = true;
        for (int i = 0; i < bots.Length; i++) {
            bots[i].GetComponent<BotCarController>().enabled = true;
        }
        yield return new WaitForSeconds(0.8f);
        countDownUI.SetActive(false);
    }

    public GameObject LapTimer {
        get {
            return lapTimer;
        }
    }
}
