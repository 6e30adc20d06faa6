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

    public void Dispose()
    {
        EngineHost.Reset();
        Directory.Delete(SaveFolder, true);
    }
}
