/*
 * xUnit checks of a race on Track1 from setup to finish. They cover the lap count, path nodes,
 * best-lap label and selected car on load, and the countdown releasing the cars and starting the
 * timer. They also cover node-ordered lap counting with its messages and saved record, and the
 * finish with its saved rank, stars, race-over screen and music. The last two tests check the
 * stuck-player reset and the path gizmos. Each test runs in a fresh TestGame, and reopening Track1
 * inside a test reloads the scene against what dbManager has saved so far.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests
{
    static string TextOf(string name) { return TestGame.Find(name).GetComponent<Text>().text; }

    /// <summary>
    /// The body colour is read from material index 1 of the Body mesh renderer.
    /// </summary>
    static Color BodyColor(GameObject car) { return car.transform.Find("Body").GetComponent<MeshRenderer>().materials[1].color; }

    [Fact]
    public void TheTrackSetsUpLapsNodesBestLapAndTheSelectedCar()
    {
        using (TestGame game = new TestGame())
        {
            // Car3 is the third entry in PlayerCars, hence index 2 in the colour check below.
            new dbManager().selectCar("Car3");
            EngineHost.Open("Track1");
            Assert.Equal(3, RaceMain.RACELAPS);
            Assert.Equal(Enumerable.Range(0, GameScenes.NodeCount).Select(i => "node" + i), TrackPath.nodeList.Select(n => n.name));
            // With no saved time the label reads "00:30.0". After saving "00,14,7" it reads
            // "00:14.7", so stored times use commas and the label a colon and a dot.
            Assert.Equal("00:30.0", TextOf("BestLapTime"));

            GameObject player = TestGame.Player;
            Assert.Equal("Player", player.name);
            Assert.Equal(((GameObject)Resources.LoadAll("PlayerCars", typeof(GameObject))[2]).GetComponent<RacerColor>().colorIdentity, player.GetComponent<RacerColor>().colorIdentity);
            Assert.Equal(TestGame.Find("PlayerStartPosition").transform.position, player.transform.position);
            Assert.Equal(player.GetComponent<RacerColor>().colorIdentity, BodyColor(player));
            GameObject bot = TestGame.Find("Bot2");
            Assert.Equal(bot.GetComponent<RacerColor>().colorIdentity, BodyColor(bot));

            new dbManager().updatePlayerTime("Track1", "00,14,7");
            EngineHost.Open("Track1");
            Assert.Equal("00:14.7", TextOf("BestLapTime"));
        }
    }

    [Fact]
    public void TheCountdownReleasesTheCarsAndStartsTheLapTimer()
    {
        using (TestGame game = new TestGame())
        {
            EngineHost.Open("Track1");
            GameObject lapTimer = TestGame.Find("TrackScripts").GetComponent<CountDown>().LapTimer;
            // At 3.4 s the countdown still holds the cars and the timer is hidden; by 3.6 s
            // everything is released and the green lamp is lit.
            EngineHost.Run(3.4f);
            Assert.False(lapTimer.activeSelf);
            Assert.False(TestGame.Player.GetComponent<CarController>().enabled);

            EngineHost.Run(0.2f);
            Assert.True(lapTimer.activeSelf);
            Assert.Equal("Go !", TextOf("countDownUI"));
            Assert.True(TestGame.Player.GetComponent<CarController>().enabled);
            Assert.All(GameObject.FindGameObjectsWithTag("Bot"), bot => Assert.True(bot.GetComponent<BotCarController>().enabled));
            Transform lights = TestGame.Find("startLights").transform;
            Assert.True(lights.Find("greenLamp").gameObject.activeSelf);
            Assert.False(lights.Find("redLamp").gameObject.activeSelf);
        }
    }

    [Fact]
    public void LapsCountInNodeOrderWithMessagesAndTheLapRecord()
    {
        using (TestGame game = new TestGame())
        {
            EngineHost.Open("Track1");
            EngineHost.Frame();
            GameObject player = TestGame.Player;
            // Node 3 is passed out of order, so ActivePoint is expected to stay at 1.
            TestGame.Pass(player, 3);
            Assert.Equal(1, player.GetComponent<LapManager>().ActivePoint);

            // Facing directly away from node 1 shows the wrong-direction message. The car then
            // turns back and runs 2.6 s before the lap messages are read.
            player.transform.LookAt(player.transform.position - (TrackPath.nodeList[1].position - player.transform.position));
            EngineHost.Frame();
            Assert.Equal("Wrong direction !", TextOf("lapInfoLabel"));
            player.transform.LookAt(TrackPath.nodeList[1].position);
            EngineHost.Run(2.6f);

            // secCount 14 makes the first lap "00,14,0", which beats the 00:30.0 start value, so
            // it is saved, shown and worth one star. The 13-second second lap is saved again, but
            // the stars stay at 1.
            LapTimeManager.secCount = 14;
            TestGame.PlayerLaps(1);
            Assert.Equal("2/3", TextOf("lapTextUi"));
            Assert.Equal("New Lap !", TextOf("lapInfoLabel"));
            Assert.Equal("00:14.0", TextOf("BestLapTime"));
            TrackClass track = new dbManager().getTrackDataByID("Track1");
            Assert.Equal("00,14,0", track.playertime);
            Assert.Equal(1, track.trackstars);

            LapTimeManager.secCount = 13;
            TestGame.PlayerLaps(1);
            Assert.Equal("3/3", TextOf("lapTextUi"));
            Assert.Equal("Last Lap !", TextOf("lapInfoLabel"));
            track = new dbManager().getTrackDataByID("Track1");
            Assert.Equal("00,13,0", track.playertime);
            Assert.Equal(1, track.trackstars);
        }
    }

    [Fact]
    public void TheLastLapEndsTheRaceAndSavesAnImprovedRank()
    {
        using (TestGame game = new TestGame())
        {
            // Times of 0 beat no saved time, so only the rank gives stars here.
            new dbManager().updatePlayerTime("Track1", "00,00,0");

            // A bot on a higher lap finishes ahead: second place is worth one star.
            EngineHost.Open("Track1");
            EngineHost.Frame();
            GameObject bot = TestGame.Find("Bot1");
            bot.GetComponent<BotCarController>().enabled = true;
            EngineHost.Frame();
            // i runs from 0 to 4*NodeCount, so the bot passes node 0 five times, which is four
            // laps against the player's three, and the player ends second.
            for (int i = 0; i <= 4 * GameScenes.NodeCount; i++) { TestGame.Pass(bot, i % GameScenes.NodeCount); }
            TestGame.PlayerLaps(3);
            TrackClass track = new dbManager().getTrackDataByID("Track1");
            Assert.Equal(2, track.rank);
            Assert.Equal(1, track.trackstars);
            Assert.True(TestGame.Find("TrackScripts").GetComponent<RaceOver>().enabled);
            Assert.False(TestGame.Player.GetComponent<CarController>().enabled);
            Assert.All(GameObject.FindGameObjectsWithTag("Bot"), b => Assert.False(b.GetComponent<BotCarController>().enabled));
            // Bot2, which did not finish, is expected to be held with infinite brake torque once
            // the race ends.
            Assert.Equal(Mathf.Infinity, TestGame.Find("Bot2").GetComponent<BotCarController>().rearLeftWheel.brakeTorque);

            // First place is worth two more, and only while it improves the saved rank.
            EngineHost.Open("Track1");
            EngineHost.Frame();
            TestGame.PlayerLaps(3);
            Assert.Equal(1, new dbManager().getTrackDataByID("Track1").rank);
            // Winning raises the total to 3. A second win does not improve rank 1, so the total
            // stays at 3.
            Assert.Equal(3, new dbManager().getTotalScore());
            EngineHost.Open("Track1");
            EngineHost.Frame();
            TestGame.PlayerLaps(3);
            Assert.Equal(3, new dbManager().getTotalScore());
        }
    }

    [Fact]
    public void TheRaceOverScreenShowsStandingsTitleAndSavedStars()
    {
        using (TestGame game = new TestGame())
        {
            new dbManager().updatePlayerTime("Track1", "00,00,0");
            EngineHost.Open("Track1");
            EngineHost.Frame();
            TestGame.PlayerLaps(3);

            Transform ranks = TestGame.Find("RanksContainer").transform;
            Text[] names = ranks.GetComponentsInChildren<Text>().Where(t => t.name == "rankName").ToArray();
            // The player is listed as "You !" and the bots follow by name, each in its own
            // colorIdentity.
            Assert.Equal(new[] { "You !", "Bot1", "Bot2", "Bot3" }, names.Select(t => t.text));
            Assert.Equal(TestGame.Find("Bot1").GetComponent<RacerColor>().colorIdentity, names[1].color);
            Assert.Equal("You have finished the race at #1 place !", TextOf("InfoTitle"));
            Sprite starOn = TestGame.Find("TrackScripts").GetComponent<RaceOver>().starOn;
            // A first place with no time improvement is expected to light star1 and star2 only.
            Assert.Equal(new[] { true, true, false }, new[] { "star1", "star2", "star3" }.Select(s => TestGame.Find(s).GetComponent<Image>().sprite == starOn));
        }
    }

    [Fact]
    public void MusicPlaysWhileTheLapTimerShowsAndTheRaceOverMusicAtTheFinish()
    {
        using (TestGame game = new TestGame())
        {
            EngineHost.Open("Track1");
            AudioSource[] music = Camera.main.GetComponentsInChildren<AudioSource>();
            AudioSource raceOverMusic = music.Single(m => m.name.StartsWith("raceOver"));
            AudioSource[] gameplay = music.Where(m => m.name.StartsWith("gameplay")).ToArray();
            // Gameplay music starts with the lap timer: none is playing at 3.0 s, and by 3.6 s
            // exactly one track plays at volume 0.8.
            EngineHost.Run(3.0f);
            Assert.DoesNotContain(gameplay, m => m.isPlaying);
            EngineHost.Run(0.6f);
            Assert.Single(gameplay, m => m.isPlaying);
            Assert.Equal(0.8f, gameplay[0].volume);

            // At the finish every gameplay track stops and the race-over track plays.
            TestGame.PlayerLaps(3);
            Assert.DoesNotContain(gameplay, m => m.isPlaying);
            Assert.True(raceOverMusic.isPlaying);
        }
    }

    [Fact]
    public void AStuckPlayerIsPutBackOnThePathAndReleased()
    {
        using (TestGame game = new TestGame())
        {
            // A player speed of 0 keeps the car stuck from the start.
            Driving.PlayerSpeed = 0f;
            EngineHost.Open("Track1");
            EngineHost.Run(3.6f);
            CarController car = TestGame.Player.GetComponent<CarController>();
            Assert.True(car.enabled);
            // The car stays enabled through 10.6 s. Within the next second it is disabled and put
            // on node 0 facing node 1, with a dot product above 0.999. It is held there by 100000
            // brake torque with the label at "0 Km/h ".
            EngineHost.Run(7.0f);
            Assert.True(car.enabled);

            Assert.True(EngineHost.RunUntil(() => !car.enabled, 1f));
            Assert.Equal(TrackPath.nodeList[0].position, car.transform.position);
            Assert.True(Vector3.Dot(car.transform.forward, (TrackPath.nodeList[1].position - TrackPath.nodeList[0].position).normalized) > 0.999f);
            Assert.Equal(100000f, car.frontLeftWheel.brakeTorque);
            Assert.Equal("0 Km/h ", car.SpeedTextUi.text);

            // After 0.8 s it is released with the rear brake at 0.
            EngineHost.Run(0.8f);
            Assert.True(car.enabled);
            Assert.Equal(0f, car.rearRightWheel.brakeTorque);
        }
    }

    [Fact]
    public void ThePathIsDrawnAsAClosedLoopThroughTheNodes()
    {
        using (TestGame game = new TestGame())
        {
            EngineHost.Open("Track1");
            EngineHost.DrawGizmos();
            var lines = Gizmos.drawn.Where(d => d.shape == "line").ToArray();
            Assert.Equal(GameScenes.NodeCount, lines.Length);
            for (int i = 0; i < lines.Length; i++)
            {
                Assert.Equal(GameScenes.NodePosition((i + GameScenes.NodeCount - 1) % GameScenes.NodeCount), lines[i].a);
                Assert.Equal(GameScenes.NodePosition(i), lines[i].b);
            }
        }
    }
}
