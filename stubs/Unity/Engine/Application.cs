// Stand-in for the Unity engine: Application (player settings, folders, quitting the frame loop).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static volatile bool s_QuitRequested;

        public static string version => "1.0";

        // The player's data folder: "Data" beside the program.
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data").Replace('\\', '/');

        // No browser is opened here: the address is only logged.
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        // Ends EngineLoop.Run after the current frame.
        public static void Quit() => s_QuitRequested = true;
    }
}
