// The engine's part: the scenes that the scripts load by name, built in code with the objects,
// names, tags and inspector fields that the scripts look up, and blank placeholder assets.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class GameScenes
{
    /// <summary>
    /// The path has eight nodes on a 50 m circle, so neighbouring nodes are 2·50·sin(22.5°) ≈ 38.3
    /// m apart. NodeRadius is both the trigger sphere's radius and the distance Driving.Step uses
    /// for its enter and exit messages.
    /// </summary>
    public const int NodeCount = 8;
    public const float TrackRadius = 50f;
    public const float NodeRadius = 3f;

    /// <summary>
    /// Bot names must match the keys of Driving.BotSpeeds, because Step reads each bot's speed with
    /// the dictionary indexer, which throws for a missing name.
    /// </summary>
    public static readonly string[] CarNames = { "Car1", "Car2", "Car3" };
    public static readonly string[] BotNames = { "Bot1", "Bot2", "Bot3" };

    /// <summary>
    /// Setup fills these and BuildTrack wires them into the track scripts, so Setup must run before
    /// the track scene is built. Every build of the track reuses the same objects.
    /// </summary>
    static Sprite starOn, firstMedal, secondMedal;
    static GameObject ranksLine, finalRanksLine, marker;

    /// <summary>
    /// Starts the engine afresh: the save folder, what the menu would have saved, the assets, the
    /// scene builders and the physics' part.
    /// </summary>
    public static void Setup(string saveFolder)
    {
        // The save folder is assigned before anything else runs because dbManager reads
        // Application.persistentDataPath in its constructor to place progress.db.
        EngineHost.Reset();
        Application.persistentDataPath = saveFolder;
        // The "Menu" scene builds nothing, so the preferences it would have stored are written
        // here directly.
        PlayerPrefs.SetFloat("musicVolume", 0.8f);
        PlayerPrefs.SetFloat("soundFx", 1.0f);
        PlayerPrefs.SetString("consent", "yes");

        // Colours pair with CarNames by index, so this array needs at least as many entries as
        // CarNames.
        Color[] carColors = { new Color(1f, 0.8f, 0f), new Color(1f, 1f, 1f), new Color(0.6f, 0.2f, 0.8f) };
        for (int i = 0; i < CarNames.Length; i++)
        {
            // Player cars are registered under "PlayerCars" in CarNames order, each with a
            // disabled CarController.
            Resources.Register("PlayerCars", MakeCar(CarNames[i], carColors[i], false));
        }
        // Both music clips go under the one "GameplayMusic" key.
        foreach (string clip in new[] { "gameplayMusic1", "gameplayMusic2" })
        {
            Resources.Register("GameplayMusic", new GameObject(clip, typeof(AudioSource)));
        }
        Resources.Register("RaceOverMusic", new GameObject("raceOverMusic", typeof(AudioSource)));

        starOn = new Sprite { name = "starOn" };
        firstMedal = new Sprite { name = "firstRankMedal" };
        secondMedal = new Sprite { name = "secondRankMedal" };
        // Each rank line carries the children rankIcon, rankNumber and rankName, and Program.Lines
        // reads the last two by name.
        ranksLine = MakeRankLine("ranksLine");
        finalRanksLine = MakeRankLine("finalRanksLine");
        marker = new GameObject("aiMarker", typeof(RectTransform), typeof(Image));
        // These six assets are registered under "Prefabs" and are also handed directly to the
        // track scripts in BuildTrack.
        foreach (UnityEngine.Object asset in new UnityEngine.Object[] { starOn, firstMedal, secondMedal, ranksLine, finalRanksLine, marker })
        {
            Resources.Register("Prefabs", asset);
        }

        // LevelSelection loads "CarSelection" by name and LoadingScene loads the stored level
        // name, so these names must match the strings those scripts and the Track1B button use.
        EngineHost.AddScene("Menu", () => { });
        EngineHost.AddScene("SelectLevel", BuildSelectLevel);
        EngineHost.AddScene("CarSelection", BuildCarSelection);
        EngineHost.AddScene("Loading", () => Make("Loading", null, typeof(LoadingScene)));
        EngineHost.AddScene("Track1", BuildTrack);
        // The engine's physics step becomes Driving.Step, which moves every car whose controller
        // is enabled.
        EngineHost.physicsStep = Driving.Step;
    }

    /// <summary>
    /// The components go straight to the GameObject constructor. A null parent leaves the object at
    /// the scene root.
    /// </summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null) { go.transform.SetParent(parent); }
        return go;
    }

    static Text MakeText(string name, Transform parent, string text = "")
    {
        Text t = Make(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    static Button MakeButton(string name, Transform parent)
    {
        return Make(name, parent, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
    }

    /// <summary>
    /// Tagged "MainCamera" so lookups by that tag find it.
    /// </summary>
    static GameObject MakeCamera(Vector3 position, Vector3 lookAt)
    {
        GameObject camera = Make("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = position;
        camera.transform.LookAt(lookAt);
        return camera;
    }

    /// <summary>
    /// The line template has no parent and sits at the root until something copies it.
    /// </summary>
    static GameObject MakeRankLine(string name)
    {
        GameObject line = new GameObject(name, typeof(RectTransform));
        Make("rankIcon", line.transform, typeof(RectTransform), typeof(Image));
        MakeText("rankNumber", line.transform);
        MakeText("rankName", line.transform);
        return line;
    }

    /// <summary>
    /// A car: rigidbody, four wheels, centre of mass and a two-material body tinted by CarBodyColor.
    /// A bot gets BotCarController, a player car CarController and RespawnPlayer; the controller
    /// stays disabled until the countdown.
    /// </summary>
    public static GameObject MakeCar(string name, Color color, bool bot)
    {
        // The controller type depends on bot, so later code fetches either BotCarController or
        // CarController, never both.
        GameObject car = Make(name, null, typeof(Rigidbody), bot ? typeof(BotCarController) : typeof(CarController), typeof(LapManager), typeof(RacerColor));
        car.GetComponent<RacerColor>().colorIdentity = color;
        WheelCollider[] wheels = new WheelCollider[4];
        string[] wheelNames = { "FrontLeftWheel", "FrontRightWheel", "RearLeftWheel", "RearRightWheel" };
        for (int i = 0; i < 4; i++)
        {
            wheels[i] = Make(wheelNames[i], car.transform, typeof(WheelCollider)).GetComponent<WheelCollider>();
            // An even index puts the wheel on the left (x −0.8) and an index below 2 puts it at
            // the front (z 1.3). For example, i = 3 gives (0.8, 0.3, −1.3), the rear right,
            // matching wheelNames.
            wheels[i].transform.localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.3f, i < 2 ? 1.3f : -1.3f);
        }
        Transform centerOfMass = Make("CenterOfMass", car.transform).transform;
        centerOfMass.localPosition = new Vector3(0f, 0.2f, 0f);
        GameObject body = Make("Body", car.transform, typeof(MeshRenderer), typeof(CarBodyColor));
        // The materials go in this order, glass at index 0 and paint at index 1.
        body.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material { name = "glass" }, new Material { name = "paint" } };

        if (bot)
        {
            BotCarController controller = car.GetComponent<BotCarController>();
            controller.frontLeftWheel = wheels[0];
            controller.frontRightWheel = wheels[1];
            controller.rearLeftWheel = wheels[2];
            controller.rearRightWheel = wheels[3];
            // Only the bot controller gets the centre of mass here. CarController has no such
            // field.
            controller.centerOfMassTransform = centerOfMass;
            // While the controller is disabled, Driving.Step holds the car's velocity at zero and
            // does not move it.
            controller.enabled = false;
        }
        else
        {
            // Only the player's car gets RespawnPlayer.
            car.AddComponent<RespawnPlayer>();
            CarController controller = car.GetComponent<CarController>();
            controller.frontLeftWheel = wheels[0];
            controller.frontRightWheel = wheels[1];
            controller.rearLeftWheel = wheels[2];
            controller.rearRightWheel = wheels[3];
            controller.enabled = false;
        }
        return car;
    }

    static void BuildSelectLevel()
    {
        MakeCamera(new Vector3(0f, 1f, -10f), Vector3.zero);
        GameObject canvas = Make("Canvas", null, typeof(RectTransform));
        LevelSelection levels = Make("LevelSelection", canvas.transform, typeof(LevelSelection), typeof(AdScriptBanner), typeof(AdScriptInterstitial)).GetComponent<LevelSelection>();
        // Track1B passes "Track1", the same name as the track scene builder. selectLevel stores it
        // and opens CarSelection.
        MakeButton("Track1B", canvas.transform).onClick.AddListener(() => levels.selectLevel("Track1"));
    }

    static void BuildCarSelection()
    {
        MakeCamera(new Vector3(0f, 2f, -8f), Vector3.zero);
        GameObject music = Make("MenuMusic", null, typeof(AudioSource));
        music.tag = "music";
        CarSelection selection = Make("CarDisplay", null, typeof(CarSelection)).GetComponent<CarSelection>();

        GameObject canvas = Make("Canvas", null, typeof(RectTransform));
        // Program.ShowCar finds starsNeeded, imgLock and imgCheckmark by name and reads a missing
        // object as "free" or "unlocked".
        selection.starsNeeded = MakeText("starsNeeded", canvas.transform);
        selection.imgStar = Make("imgStar", canvas.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        selection.imgLock = Make("imgLock", canvas.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        selection.imgCheckmark = Make("imgCheckmark", canvas.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        foreach (string arrow in new[] { "NextB", "PreviousB" })
        {
            // Each arrow button gets an ImageArrow child image.
            Make("ImageArrow", MakeButton(arrow, canvas.transform).transform, typeof(RectTransform), typeof(Image));
        }
        MakeButton("SelectB", canvas.transform);
        MakeButton("StartB", canvas.transform);
        // Of the five buttons made here, only BackB gets a listener in this method, which goes to
        // CarSelection.MenuBack.
        MakeButton("BackB", canvas.transform).onClick.AddListener(selection.MenuBack);
    }

    /// <summary>
    /// Node i of the closed path, on a circle around the origin.
    /// </summary>
    public static Vector3 NodePosition(int i)
    {
        // The angle is 2π·i/8 and x uses sine, z cosine. So i = 0 gives (0, 0, 50) and i = 2 gives
        // (50, 0, 0), and i = 8 comes back to node 0.
        double a = 2 * Math.PI * i / NodeCount;
        return new Vector3((float)(TrackRadius * Math.Sin(a)), 0f, (float)(TrackRadius * Math.Cos(a)));
    }

    static void BuildTrack()
    {
        MakeCamera(new Vector3(0f, 80f, -90f), Vector3.zero);

        // The nodes are children of Path, which is later given to TrackPath.path. Driving reads
        // the nodes through TrackPath.nodeList.
        GameObject path = Make("Path", null, typeof(PathScript));
        path.GetComponent<PathScript>().lineColor = new Color(0f, 1f, 0f);
        for (int i = 0; i < NodeCount; i++)
        {
            GameObject node = Make("node" + i, path.transform, typeof(SphereCollider));
            node.tag = "node";
            node.transform.position = NodePosition(i);
            node.GetComponent<SphereCollider>().isTrigger = true;
            // The trigger radius matches the distance Driving.Step checks against.
            node.GetComponent<SphereCollider>().radius = NodeRadius;
        }

        Vector3 node0 = NodePosition(0), node1 = NodePosition(1), last = NodePosition(NodeCount - 1);
        GameObject start = Make("PlayerStartPosition", null);
        start.tag = "PlayerStartPosition";
        // The player starts 10% of the way from node 0 to node 1, about 3.8 m along, facing node
        // 1. This agrees with Driving starting the player with target 1.
        start.transform.position = node0 + (node1 - node0) * 0.1f;
        start.transform.LookAt(node1);

        Color[] botColors = { new Color(1f, 0f, 0f), new Color(0f, 0.4f, 1f), new Color(0f, 0.8f, 0f) };
        for (int i = 0; i < BotNames.Length; i++)
        {
            GameObject bot = MakeCar(BotNames[i], botColors[i], true);
            bot.tag = "Bot";
            // The bots sit 10%, 20% and 30% of the way from node 0 back toward the last node,
            // about 3.8, 7.7 and 11.5 m out, all facing node 0. All three are outside the 3 m
            // radius, so none counts as reaching node 0 on the first step.
            bot.transform.position = node0 + (last - node0) * (0.1f + 0.1f * i);
            bot.transform.LookAt(node0);
        }

        GameObject lights = Make("startLights", null);
        foreach (string lamp in new[] { "redLamp", "redLamp2", "orangeLamp", "orangeLamp2", "yellowLamp", "yellowLamp2", "greenLamp", "greenLamp2" })
        {
            // Only the two red lamps start active.
            Make(lamp, lights.transform).SetActive(lamp.StartsWith("red"));
        }
        Make("countDown", null, typeof(AudioSource));
        Make("countReady", null, typeof(AudioSource));

        GameObject canvas = Make("GameUi", null, typeof(RectTransform));
        // Program finds this canvas by the "GameUiCanvas" tag.
        canvas.tag = "GameUiCanvas";
        MakeText("lapTextUi", canvas.transform);
        MakeText("lapInfoLabel", canvas.transform);
        MakeText("BestLapTime", canvas.transform).gameObject.tag = "bestlaptime";
        MakeText("speedTextUi", canvas.transform, "0 Km/h ");
        GameObject countDownUI = MakeText("countDownUI", canvas.transform).gameObject;
        // The countdown text starts inactive, and Program prints it only while it is active.
        countDownUI.SetActive(false);
        GameObject lapTimer = Make("LapTimer", canvas.transform, typeof(RectTransform), typeof(LapTimeManager));
        MakeText("MinLapTime", lapTimer.transform);
        MakeText("SecLapTime", lapTimer.transform);
        MakeText("MilSecLapTime", lapTimer.transform);
        // The lap timer and its minute, second and tenth texts start inactive.
        lapTimer.SetActive(false);
        GameObject liveRanks = Make("LiveRanks", canvas.transform, typeof(RectTransform));

        // Program treats the panel becoming active as the end of the race. It reads InfoTitle,
        // RanksContainer and star1 to star3 from inside it.
        GameObject raceOverCont = Make("RaceOverPanel", canvas.transform, typeof(RectTransform));
        Make("RanksContainer", raceOverCont.transform, typeof(RectTransform));
        MakeText("InfoTitle", raceOverCont.transform);
        for (int i = 1; i <= 3; i++)
        {
            Make("star" + i, raceOverCont.transform, typeof(RectTransform), typeof(Image));
        }
        // The buttons sit two levels down, in Content and then DetailsContainer.
        GameObject details = Make("DetailsContainer", Make("Content", raceOverCont.transform, typeof(RectTransform)).transform, typeof(RectTransform));
        foreach (string b in new[] { "ContinueB", "RestartB", "MenuB" })
        {
            MakeButton(b, details.transform);
        }
        raceOverCont.SetActive(false);

        // All track scripts share one object tagged "trackscripts", and the fields below are wired
        // on it.
        GameObject scripts = Make("TrackScripts", null, typeof(RaceMain), typeof(TrackPath), typeof(SetSelectedCar), typeof(CountDown),
            typeof(SoundManager), typeof(RankingSystem), typeof(AiMarker), typeof(RaceOver));
        scripts.tag = "trackscripts";
        scripts.GetComponent<TrackPath>().path = path;
        scripts.GetComponent<CountDown>().countDownUI = countDownUI;
        scripts.GetComponent<CountDown>().lapTimer = lapTimer;
        scripts.GetComponent<RankingSystem>().ranksContainerPrefab = liveRanks;
        scripts.GetComponent<RankingSystem>().rankslinePrefab = ranksLine;
        scripts.GetComponent<AiMarker>().markerPref = marker;
        RaceOver raceOver = scripts.GetComponent<RaceOver>();
        raceOver.raceOverCont = raceOverCont;
        raceOver.finalRanksLinePrefab = finalRanksLine;
        raceOver.starOn = starOn;
        raceOver.firstRankMedal = firstMedal;
        raceOver.secondRankMedal = secondMedal;
        // RaceOver starts disabled.
        raceOver.enabled = false;
    }
}
