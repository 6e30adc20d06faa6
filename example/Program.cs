// The start: it plays the engine's part for one session of the game, through the game's real
// buttons, and prints what the screens show. The optional argument is the player's pace against
// the bots (1 by default: 20 m/s; 0.5 finishes last).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        // The pace is parsed with the invariant culture so "0.5" reads the same everywhere. It
        // scales the 20 m/s player speed, so 0.5 gives 10 m/s.
        float pace = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 1f;
        string save = Path.Combine(AppContext.BaseDirectory, "save");
        // The folder is created before Setup points persistentDataPath at it. dbManager makes
        // progress.db there only when the file is missing, so progress carries over between runs.
        Directory.CreateDirectory(save);
        GameScenes.Setup(save);
        Driving.PlayerSpeed *= pace;
        Console.WriteLine("Saved progress: " + save);

        EngineHost.Open("SelectLevel");
        Scene();
        // After 3.5 s the last interstitial made is checked. Enumerable.Last throws if none was
        // made.
        EngineHost.Run(3.5f);
        Console.WriteLine("  interstitial shown: " + InterstitialAd.Made.Last().ShowCount + " time(s)");
        Click("Track1B");
        EngineHost.Frame();
        Scene();
        EngineHost.Frame();
        ShowCar();
        // The sequence shows a car, moves to the next and tries to select it, goes back, selects
        // that one, and prints the display after each step.
        Click("NextB");
        ShowCar();
        Click("SelectB");
        Click("PreviousB");
        ShowCar();
        Click("SelectB");
        ShowCar();
        Click("StartB");
        EngineHost.Frame();
        Scene();
        EngineHost.Frame();
        EngineHost.Frame();
        Scene();
        if (!Race()) { return 1; }
        Click("ContinueB");
        EngineHost.Frame();
        Scene();
        return 0;
    }

    static void Scene()
    {
        Console.WriteLine("== scene " + SceneManager.GetActiveScene().name);
    }

    static void Click(string name)
    {
        Button button = GameObject.Find(name).GetComponent<Button>();
        // A non-interactable button is reported as refused and its listeners are not invoked.
        Console.WriteLine("  [" + name + "]" + (button.interactable ? string.Empty : " refused: the button is disabled"));
        if (button.interactable) { button.onClick.Invoke(); }
    }

    static void ShowCar()
    {
        Transform display = GameObject.Find("CarDisplay").transform;
        // The car on display is taken to be the first direct child of CarDisplay.
        string car = display.GetComponentsInChildren<Transform>().First(t => t.parent == display).name;
        GameObject starsNeeded = GameObject.Find("starsNeeded");
        // The checkmark counts as "selected" when its green channel is above 0.7.
        Console.WriteLine("  car " + car
            + (GameObject.Find("imgLock") != null ? ", locked" : ", unlocked")
            + (starsNeeded != null ? ", stars " + starsNeeded.GetComponent<Text>().text : ", free")
            + (GameObject.Find("imgCheckmark") != null && GameObject.Find("imgCheckmark").GetComponent<Image>().color.g > 0.7f ? ", selected" : string.Empty));
    }

    /// <summary>
    /// Runs the race until the race over screen shows, printing the countdown, the lap label and
    /// messages, the best lap label and, once a lap, the live rank list.
    /// </summary>
    static bool Race()
    {
        Transform canvas = GameObject.FindGameObjectWithTag("GameUiCanvas").transform;
        Text countDown = canvas.Find("countDownUI").GetComponent<Text>();
        Text lap = canvas.Find("lapTextUi").GetComponent<Text>();
        Text info = canvas.Find("lapInfoLabel").GetComponent<Text>();
        Text best = canvas.Find("BestLapTime").GetComponent<Text>();
        Transform liveRanks = canvas.Find("LiveRanks");
        GameObject raceOver = canvas.Find("RaceOverPanel").gameObject;
        string shownCount = null, shownLap = null, shownInfo = null, shownBest = null;
        float started = Time.time;

        // The loop simulates at most 600 s in frameTime steps. It returns false if the race over
        // panel never appears.
        for (float t = 0f; t < 600f; t += EngineHost.frameTime)
        {
            EngineHost.Frame();
            // Each label is printed only when its value changes from the one last shown. The
            // countdown and message print only while their objects are active.
            string count = countDown.gameObject.activeSelf ? countDown.text : null;
            if (count != null && count != shownCount) { Console.WriteLine("  countdown: " + count); }
            shownCount = count;
            if (best.text != shownBest) { Console.WriteLine("  best lap: " + (shownBest = best.text)); }
            string message = info.gameObject.activeSelf ? info.text : null;
            if (message != null && message != shownInfo) { Console.WriteLine("  message: " + message); }
            shownInfo = message;
            if (lap.text != shownLap)
            {
                // The time is measured from when Race began, not from "Go".
                Console.WriteLine("  lap " + (shownLap = lap.text) + " at " + (Time.time - started).ToString("F1", CultureInfo.InvariantCulture) + " s, ranks:" + Lines(liveRanks));
            }
            if (raceOver.activeSelf)
            {
                Console.WriteLine("== race over");
                Console.WriteLine("  " + GameObject.Find("InfoTitle").GetComponent<Text>().text);
                Console.WriteLine("  standings:" + Lines(GameObject.Find("RanksContainer").transform));
                // A star counts as earned when its image has a sprite.
                int stars = Enumerable.Range(1, 3).Count(i => GameObject.Find("star" + i).GetComponent<Image>().sprite != null);
                Console.WriteLine("  stars: " + stars + " of 3");
                return true;
            }
        }
        Console.WriteLine("the race did not end");
        return false;
    }

    static string Lines(Transform container)
    {
        // Only direct children of the container are read, each printed as "number.name".
        return string.Concat(container.GetComponentsInChildren<Transform>().Where(t => t.parent == container)
            .Select(line => " " + line.Find("rankNumber").GetComponent<Text>().text + "." + line.Find("rankName").GetComponent<Text>().text));
    }
}
