// Stand-in for the Unity player, the host: it creates the first scene's start object "GameController" (GameInitialize) with the
// serialized field the scene would set, calls its start, and runs the engine stand-in's frame loop.
// Usage: Player [--editor] [--frames N]
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

public static class Program
{
    public static int Main(string[] args)
    {
        bool editor = Array.IndexOf(args, "--editor") >= 0;
        int frames = -1;
        int index = Array.IndexOf(args, "--frames");
        if (index >= 0 && (index + 1 >= args.Length || !int.TryParse(args[index + 1], out frames)))
        {
            Console.Error.WriteLine("usage: Player [--editor] [--frames N]");
            return 2;
        }

        var start = new GameObject("GameController").AddComponent<GameInitialize>();
        typeof(GameInitialize).GetField("audioMixer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(start, new AudioMixer());
        if (editor)
        {
            start.InitializeEditor();
        }
        else
        {
            start.InitializeGame();
        }
        EngineLoop.Run(frames);
        return 0;
    }
}
