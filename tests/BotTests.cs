/*
 * xUnit checks of the bot drivers on Track1: steering toward the path nodes, dodging obstacles,
 * backing up and respawning when stuck, counting passed nodes and laps, the live ranking, and the
 * bot markers. Each test runs in its own TestGame. The ReleasedBot helper zeroes Bot1's speed
 * before the scene opens, enables its controller by hand and runs one frame. As a result, later
 * asserts see a released bot that does not drive away.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BotTests
{
    /// <summary>
    /// Track1 with its first frame run and Bot1 released, standing still.
    /// </summary>
    static BotCarController ReleasedBot()
    {
        // This is set before Open, so the zero speed is already in place when Track1 is built.
        Driving.BotSpeeds["Bot1"] = 0f;
        EngineHost.Open("Track1");
        BotCarController bot = TestGame.Find("Bot1").GetComponent<BotCarController>();
        // Enabling the controller by hand releases the bot without waiting out the start
        // countdown.
        bot.enabled = true;
        EngineHost.Frame();
        return bot;
    }

    [Fact]
    public void ABotSteersToItsNodeAvoidsObstaclesAndRespawnsWhenStuck()
    {
        using (TestGame game = new TestGame())
        {
            BotCarController bot = ReleasedBot();
            // Clearing physicsStep keeps the pose set below fixed while frames run, so only the
            // steering logic changes the wheels.
            EngineHost.physicsStep = null;
            // In the middle of the track, node 0 lies 30 degrees to the right.
            bot.transform.position = Vector3.zero;
            bot.transform.eulerAngles = new Vector3(0f, -30f, 0f);
            EngineHost.Frame();
            // A 30-degree offset to node 0 is expected to give a 10-degree steer, checked to 3
            // decimals.
            Assert.Equal(10f, bot.frontLeftWheel.steerAngle, 3);

            GameObject obstacle = GameScenes.Make("Obstacle", null, typeof(SphereCollider));
            // The obstacle sits 4 units ahead and 0.6 to the right, so the expected answer is a
            // turn left to -20 degrees, away from it.
            obstacle.transform.position = bot.transform.position + bot.transform.forward * 4f + bot.transform.right * 0.6f;
            EngineHost.Frame();
            Assert.Equal(-20f, bot.frontRightWheel.steerAngle);
            // Once tagged Dirt, the same collider no longer counts as an obstacle, and after 0.05
            // s the steering points back at node 0.
            obstacle.tag = "Dirt";
            EngineHost.Run(0.05f);
            Assert.Equal(10f, bot.frontRightWheel.steerAngle, 3);
            Object.Destroy(obstacle);

            // Standing still for 3 s, it backs up; by 6.5 s it is put on the node before its own.
            EngineHost.Run(3.0f);
            // A negative motor torque is the backing-up step.
            Assert.True(bot.frontLeftWheel.motorTorque < 0);
            EngineHost.Run(3.5f);
            // Node NodeCount-1 comes just before node 0, so that is where the bot is expected to
            // be placed.
            Assert.Equal(TrackPath.nodeList[GameScenes.NodeCount - 1].position, bot.transform.position);

            // OnTriggerEnter is sent by hand. Node 1 out of turn leaves the count at 0, and node 0
            // counts once even when entered twice. Node 1 then makes 2, so only the next expected
            // node advances DistanceCrossed.
            bot.SendMessage("OnTriggerEnter", TrackPath.nodeList[1].GetComponent<Collider>());
            Assert.Equal(0, bot.DistanceCrossed);
            bot.SendMessage("OnTriggerEnter", TrackPath.nodeList[0].GetComponent<Collider>());
            bot.SendMessage("OnTriggerEnter", TrackPath.nodeList[0].GetComponent<Collider>());
            Assert.Equal(1, bot.DistanceCrossed);
            bot.SendMessage("OnTriggerEnter", TrackPath.nodeList[1].GetComponent<Collider>());
            Assert.Equal(2, bot.DistanceCrossed);
        }
    }

    [Fact]
    public void ABotCountsItsLapsAtTheLineAndStopsAfterTheLast()
    {
        using (TestGame game = new TestGame())
        {
            BotCarController bot = ReleasedBot();
            LapManager laps = bot.GetComponent<LapManager>();
            // Passing node 0 first puts the bot on the line. Each loop then passes nodes 1 to
            // NodeCount-1 and back to 0, which closes one lap.
            TestGame.Pass(bot.gameObject, 0);
            for (int lap = 1; lap <= 4; lap++)
            {
                for (int i = 1; i <= GameScenes.NodeCount; i++) { TestGame.Pass(bot.gameObject, i % GameScenes.NodeCount); }
                Assert.Equal(lap, laps.CurrentLap);
                // With RACELAPS 3, the controller stays enabled through laps 1 to 3 and is
                // expected to be off after lap 4.
                Assert.Equal(lap <= RaceMain.RACELAPS, bot.enabled);
            }
        }
    }

    [Fact]
    public void TheRankListOrdersByLapThenByTheNextNode()
    {
        using (TestGame game = new TestGame())
        {
            EngineHost.Open("Track1");
            EngineHost.Frame();
            Vector3 node3 = GameScenes.NodePosition(3), node4 = GameScenes.NodePosition(4);
            // Bot1 and Bot2 sit 10% and 40% of the way from node 3 to node 4, and Bot3 is at node
            // 6. On equal laps the order is therefore Bot3, Bot2, Bot1, then the player at the
            // start.
            TestGame.Find("Bot1").transform.position = node3 + (node4 - node3) * 0.1f;
            TestGame.Find("Bot2").transform.position = node3 + (node4 - node3) * 0.4f;
            TestGame.Find("Bot3").transform.position = GameScenes.NodePosition(6);
            EngineHost.Frame();
            var racers = TestGame.Find("TrackScripts").GetComponent<RankingSystem>().getRacers();
            Assert.Equal(new[] { "Bot3", "Bot2", "Bot1", "Player" }, racers.Select(r => r.name));

            // One extra lap outranks any node progress, so Player moves to the top.
            TestGame.PlayerLaps(1);
            Assert.Equal(new[] { "Player", "Bot3", "Bot2", "Bot1" }, racers.Select(r => r.name));
            Transform list = TestGame.Find("LiveRanks").transform;
            Text[] names = list.GetComponentsInChildren<Text>().Where(t => t.name == "rankName").ToArray();
            // The live list shows the player as YOU and each bot by name, in ranking order.
            Assert.Equal(racers.Select(r => r.CompareTag("Player") ? "YOU" : r.name), names.Select(t => t.text));
        }
    }

    [Fact]
    public void EachBotHasAMarkerHiddenOffScreenAndAtTheFinish()
    {
        using (TestGame game = new TestGame())
        {
            EngineHost.Open("Track1");
            EngineHost.Frame();
            Image[] markers = TestGame.Find("GameUi").GetComponentsInChildren<Image>().Where(i => i.name.StartsWith("aiMarker")).ToArray();
            GameObject[] bots = GameObject.FindGameObjectsWithTag("Bot");
            // Each marker takes the colorIdentity of its bot, in the order FindGameObjectsWithTag
            // returns the bots.
            Assert.Equal(bots.Select(b => b.GetComponent<RacerColor>().colorIdentity), markers.Select(m => m.color));

            // Bot 0 goes 10 units behind the camera and bot 1 500 units along x. Both of their
            // markers are expected to hide, while bot 2's stays shown.
            bots[0].transform.position = Camera.main.transform.position - Camera.main.transform.forward * 10f;
            bots[1].transform.position = new Vector3(500f, 0f, 0f);
            EngineHost.Frame();
            Assert.Equal(new[] { false, false, true }, markers.Select(m => m.gameObject.activeSelf));

            // disableMarkers hides every marker whatever the bot positions are.
            TestGame.Find("TrackScripts").GetComponent<AiMarker>().disableMarkers();
            Assert.DoesNotContain(markers, m => m.gameObject.activeSelf);
        }
    }
}
