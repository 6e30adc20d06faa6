using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine and the game keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine on the example's scenes and assets, saving progress in a temporary folder.
/// </summary>
public class TestGame : IDisposable
{
    public readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public TestGame()
    {
        Directory.CreateDirectory(SaveFolder);
        GameScenes.Setup(SaveFolder);
        Driving.Clear();
        Driving.PlayerSpeed = 20f;
        LapTimeManager.minCount = 0;
        LapTimeManager.secCount = 0;
        LapTimeManager.milliCount = 0f;
    }

    public static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }

    public static GameObject Find(string name) { return GameObject.Find(name); }

    public static void Click(string button)
    {
        GameObject.Find(button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    }

    /// <summary>
    /// What the physics does when a car drives through a node: OnTriggerEnter, a frame, OnTriggerExit.
    /// </summary>
    public static void Pass(GameObject car, int node)
    {
        Collider collider = TrackPath.nodeList[node].GetComponent<Collider>();
        car.SendMessage("OnTriggerEnter", collider);
        EngineHost.Frame();
        car.SendMessage("OnTriggerExit", collider);
    }

    /// <summary>
    /// The player drives the given laps through every node, from node 1 to node 0.
    /// </summary>
    public static void PlayerLaps(int laps)
    {
        for (int lap = 0; lap < laps; lap++)
        {
            for (int i = 1; i <= TrackPath.nodeList.Count; i++) { Pass(Player, i % TrackPath.nodeList.Count); }
        }
    }

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(SaveFolder, true);
    }
}
