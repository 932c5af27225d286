using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine and its own PlayerPrefs file.
public abstract class EngineTest : IDisposable
{
    private readonly TextWriter stderr = Console.Error;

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

    // The scene's "Loading" overlay that UILoading.Show / Close expect, its spinner hidden.
    protected static GameObject AddLoadingOverlay()
    {
        var overlay = new GameObject("Loading");
        var spinner = new GameObject("Spinner");
        spinner.SetActive(false);
        typeof(UILoading).GetField("loadingObj", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(overlay.AddComponent<UILoading>(), spinner);
        return overlay;
    }

    // Until the test ends, what is logged as an error (Debug.LogException writes to standard error) goes to the returned writer.
    protected StringWriter CaptureErrors()
    {
        var log = new StringWriter();
        Console.SetError(TextWriter.Synchronized(log));
        return log;
    }

    public virtual void Dispose()
    {
        Console.SetError(stderr);
        EngineLoop.Reset();
        File.Delete(PlayerPrefs.FilePath);
    }
}
