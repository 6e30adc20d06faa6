/*
 * Plays random gameplay music while CountDown's LapTimer object is active and stops it otherwise.
 * A separate race-over track plays only when raceOverPlayMusic is called.
 */
using UnityEngine;



public class SoundManager : MonoBehaviour {

    GameObject[] musicArray;

    Object[] raceOverMusic;
    GameObject raceOverMusicObject;

    AudioSource activeMusic;

    void Awake()
    {
        // All tracks are instantiated up front under the main camera with the stored musicVolume;
        // only the first RaceOverMusic prefab is used.
        Object[] aux = Resources.LoadAll("GameplayMusic", typeof(GameObject));
        musicArray = new GameObject[aux.Length];
        for (int i = 0; i < aux.Length; i++)
        {
            musicArray[i] = (GameObject)Instantiate(aux[i]);
            musicArray[i].GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("musicVolume");
            musicArray[i].transform.SetParent(Camera.main.transform);

        }
        activeMusic = null;

        raceOverMusic = Resources.LoadAll("RaceOverMusic", typeof(GameObject));
        raceOverMusicObject = (GameObject)Instantiate(raceOverMusic[0]);
        raceOverMusicObject.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("musicVolume");
        raceOverMusicObject.transform.SetParent(Camera.main.transform);
    }
        
    void Update () {

        if (gameObject.GetComponent<CountDown>().LapTimer.activeSelf)
        {
            // A new random track starts when none has played yet or the current one has ended.
            // Integer Random.Range excludes its maximum, so any index from 0 to Length-1 can come
            // up, including the one just played.
            if (activeMusic == null || !(activeMusic.isPlaying))
            {
                playMusic();
            }


        }
        else
        {
            stopMusic();
        }
		
	}

    private void playMusic()
    {
        int randomMusic = Random.Range(0,musicArray.Length);
        activeMusic =  musicArray[randomMusic].GetComponent<AudioSource>();
        activeMusic.Play();
    }

    private void stopMusic()
    {
        if (activeMusic != null)
        {
            activeMusic.Stop();
        }
    }

    public void raceOverPlayMusic()
    {
        raceOverMusicObject.GetComponent<AudioSource>().Play();
    }
}
