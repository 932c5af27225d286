using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine and its own PlayerPrefs file.
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineLoop.Reset();
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
    }

    // Runs frames until the condition holds; fails after the time limit.
    protected static void StepUntil(Func<bool> done, double seconds = 10)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done())
        {
            Assert.True(DateTime.UtcNow < end, "timed out waiting on the frame loop");
            EngineLoop.Step();
        }
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        File.Delete(PlayerPrefs.FilePath);
    }
}
