// Stand-in for the Unity engine: scenes. Scenes are editor assets and none is here: loading one gives an empty scene.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int m_Handle;
        public string name => SceneManager.NameOf(m_Handle);
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, string> s_Names = new Dictionary<int, string> { { 1, "" } };
        private static int s_NextHandle = 2;
        internal static int ActiveSceneHandle = 1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static string NameOf(int handle) => s_Names.TryGetValue(handle, out var n) ? n : "";

        public static Scene GetActiveScene() => new Scene { m_Handle = ActiveSceneHandle };

        // As in Unity, the scene is switched at the start of the next frame.
        public static void LoadScene(string sceneName) => EngineLoop.Post(() => Switch(sceneName));

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            EngineLoop.Post(() =>
            {
                Switch(sceneName);
                op.Complete();
            });
            return op;
        }

        // Single mode: every object not kept by DontDestroyOnLoad goes, an empty scene becomes active.
        private static void Switch(string sceneName)
        {
            var old = GetActiveScene();
            Lifecycle.DestroySceneObjects();
            s_Names.Remove(old.m_Handle);
            int handle = s_NextHandle++;
            s_Names[handle] = sceneName ?? "";
            ActiveSceneHandle = handle;
            var scene = new Scene { m_Handle = handle };
            Raise(activeSceneChanged, h => h(old, scene));
            Raise(sceneLoaded, h => h(scene, LoadSceneMode.Single));
        }

        private static void Raise<T>(T handlers, Action<T> call) where T : Delegate
        {
            if (handlers == null) return;
            foreach (T h in handlers.GetInvocationList())
            {
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // EngineLoop.Reset: back to the first scene. Subscriptions to the events are the program's and stay.
        internal static void ResetScenes()
        {
            s_Names.Clear();
            s_Names[1] = "";
            s_NextHandle = 2;
            ActiveSceneHandle = 1;
        }
    }
}
