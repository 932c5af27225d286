/*
 * Changes scenes one at a time from a static queue of pending loads. A queued load waits until the
 * current scene state's OnCleanup calls back. A persistent SceneStateAttach then catches the named
 * scene and hands the state to the main camera's ISceneStateReceiver<T>. LoadSceneReal's callback
 * records that state as current and either goes idle or cleans up for the next queued entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneLoader
{
    private enum State
    {
        Idle, LoadScene, Cleanup
    }

    private static readonly List<System.Action> loadList = new List<System.Action>();
    private static ISceneState currentScene = null;
    /// <summary>
    /// Only Idle lets LoadScene&lt;T&gt; start work; in any other state the new entry waits until
    /// the running load finishes.
    /// </summary>
    private static State state = State.Idle;

    class SceneStateAttach : MonoBehaviour
    {
        protected string sceneName = null;
        System.Action attachScene = null;
        System.Action onLoaded = null;

        public static void New<T>(string sceneName, T state, System.Action onLoaded = null) where T : ISceneState
        {
            GameObject obj = new GameObject("SCENE_PARAM");
            // The object must outlive the single-mode LoadSceneAsync that replaces the current
            // scene, or it would never hear sceneLoaded.
            DontDestroyOnLoad(obj);

            SceneStateAttach ssa = obj.AddComponent<SceneStateAttach>();
            ssa.sceneName = sceneName;
            ssa.attachScene = () =>
            {
                // Precondition: the loaded scene's main camera must carry a component that
                // implements ISceneStateReceiver<T>.
                Camera.main.GetComponent<ISceneStateReceiver<T>>().OnRecvState(state);
            };
            ssa.onLoaded = onLoaded;

            SceneManager.sceneLoaded += ssa.OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (!scene.name.Equals(sceneName))
                return;

            Debug.Log("loaded scene " + sceneName);
            SceneManager.sceneLoaded -= OnSceneLoaded;
            attachScene?.Invoke();
            // Unity applies Destroy after the frame's update, so onLoaded still runs and may start
            // the next load.
            Destroy(gameObject);
            onLoaded?.Invoke();
        }
    }

    public static void LoadScene<T>(string sceneName, T sceneState) where T : ISceneState
    {
        loadList.Add(() => LoadSceneReal(sceneName, sceneState));

        if (state == State.Idle)
        {
            if (currentScene == null)
            {
                LoadScene();
            }
            else
            {
                CleanupThenLoadNext();
            }
        }
    }

    private static void CleanupThenLoadNext()
    {
        state = State.Cleanup;
        currentScene.OnCleanup(() =>
        {
            LoadScene();
        });
    }

    private static void LoadScene()
    {
        if (loadList.Count == 0) return;
        System.Action loadCall = loadList[0];
        loadList.RemoveAt(0);
        loadCall?.Invoke();
    }


    private static void LoadSceneReal<T>(string sceneName, T sceneState) where T : ISceneState
    {
        state = State.LoadScene;
        SceneStateAttach.New<T>(sceneName, sceneState, () =>
        {
            currentScene = sceneState;
            if (loadList.Count == 0)
            {
                state = State.Idle;
            }
            else
            {
                CleanupThenLoadNext();
            }
        });
        // The listener is registered before the load starts so that sceneLoaded cannot be missed.
        // Example: scenes A then B are requested while idle with no current scene. A loads at once
        // and B waits. When A arrives it becomes current, A.OnCleanup runs, and then B loads.
        SceneManager.LoadSceneAsync(sceneName);
    }
}
