using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps its state in statics (singletons, the frame loop, the data folder), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh player for each test: no objects, time at zero, a data folder of its own, and what the
/// game logs kept in log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    protected readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Engine.Reset();
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        SaveManager.loadedSave = null;
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(console);
        Directory.Delete(dataDir, true);
    }
}
