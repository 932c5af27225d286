// Stand-in for the Unity engine: the player's frame loop (posted actions, Start, Update, coroutines, Invoke, LateUpdate, end of frame).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private const double FrameSeconds = 1.0 / 60.0;
        private const double MaxDeltaSeconds = 1.0 / 3.0;

        private static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly List<(Object obj, float due)> s_TimedDestroys = new List<(Object, float)>();
        private static int s_LoopThreadId = Environment.CurrentManagedThreadId;
        private static double s_LastStepSeconds = -1;
        private static bool s_Stepping;

        internal static bool IsLoopThread => Environment.CurrentManagedThreadId == s_LoopThreadId;

        // Thread-safe; runs on the loop thread at the start of the next frame.
        public static void Post(Action action)
        {
            if (action != null) s_Posted.Enqueue(action);
        }

        // Runs one frame. Game time advances by the real time since the previous frame, at least 1/60 s and at most 1/3 s
        // (times Time.timeScale for Time.deltaTime).
        public static void Step()
        {
            if (s_Stepping) throw new InvalidOperationException("EngineLoop.Step called from inside a frame.");
            s_Stepping = true;
            try { StepCore(); }
            finally { s_Stepping = false; }
        }

        private static void StepCore()
        {
            s_LoopThreadId = Environment.CurrentManagedThreadId;
            AdvanceTime();

            // posted actions (those posted meanwhile wait for the next frame)
            for (int n = s_Posted.Count; n > 0 && s_Posted.TryDequeue(out var action); n--)
                Guard(action);

            // Start, before the first Update of each behaviour
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                Messages.SendStart(mb);
            }

            // fixed steps (0.02 s of game time each)
            int fixedSteps = 0;
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time && fixedSteps++ < 20)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Coroutines.ResumeFixed();
            }
            if (fixedSteps >= 20) Time.s_FixedTime = Time.s_Time;

            Messages.SendToStarted(Messages.Kind.Update);
            Coroutines.ResumeAfterUpdate();
            Invokes.RunDue();
            Messages.SendToStarted(Messages.Kind.LateUpdate);
            Messages.SendToStarted(Messages.Kind.OnGUI);
            Coroutines.ResumeEndOfFrame();
            ProcessDestroys();
        }

        private static void AdvanceTime()
        {
            double now = Time.s_Clock.Elapsed.TotalSeconds;
            double real = s_LastStepSeconds < 0 ? FrameSeconds : now - s_LastStepSeconds;
            s_LastStepSeconds = now;
            float dt = (float)Math.Clamp(real, FrameSeconds, MaxDeltaSeconds);
            Time.s_UnscaledDeltaTime = dt;
            Time.s_DeltaTime = dt * Time.timeScale;
            Time.s_UnscaledTime += dt;
            Time.s_Time += Time.s_DeltaTime;
            Time.s_FrameCount++;
        }

        // Frames at about 60 per second until Application.Quit() (then OnApplicationQuit and every object is destroyed)
        // or until maxFrames frames have run (maxFrames < 0: no limit).
        public static void Run(int maxFrames = -1)
        {
            var clock = Stopwatch.StartNew();
            double next = 0;
            for (int frame = 0; maxFrames < 0 || frame < maxFrames; frame++)
            {
                if (Application.s_QuitRequested) break;
                Step();
                next += FrameSeconds;
                double wait = next - clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
                else next = clock.Elapsed.TotalSeconds;
            }
            if (Application.s_QuitRequested)
            {
                Application.s_QuitRequested = false;
                Messages.SendToAll(Messages.Kind.OnApplicationQuit);
                Lifecycle.DestroyAll();
            }
        }

        // For tests: destroys every object (with their OnDisable/OnDestroy) and clears the loop's state.
        public static void Reset()
        {
            s_LoopThreadId = Environment.CurrentManagedThreadId;
            Lifecycle.DestroyAll();
            while (s_Posted.TryDequeue(out _)) { }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_DestroyQueue.Clear();
            s_TimedDestroys.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Time.ResetAll();
            SceneManagement.SceneManager.ResetScenes();
            Application.s_QuitRequested = false;
            s_LastStepSeconds = -1;
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Register(GameObject go) => s_GameObjects.Add(go);
        internal static void Unregister(GameObject go) => s_GameObjects.Remove(go);
        internal static GameObject[] AllGameObjects() => s_GameObjects.ToArray();

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t > 0f) s_TimedDestroys.Add((obj, Time.s_Time + t));
            else if (!obj.m_DestroyPending)
            {
                obj.m_DestroyPending = true;
                s_DestroyQueue.Add(obj);
            }
        }

        private static void ProcessDestroys()
        {
            for (int i = 0; i < s_TimedDestroys.Count; i++)
            {
                if (s_TimedDestroys[i].due > Time.s_Time) continue;
                var obj = s_TimedDestroys[i].obj;
                s_TimedDestroys.RemoveAt(i--);
                if (!obj.m_DestroyPending) { obj.m_DestroyPending = true; s_DestroyQueue.Add(obj); }
            }
            // objects destroyed from OnDestroy are handled in the same pass
            for (int i = 0; i < s_DestroyQueue.Count; i++)
            {
                var obj = s_DestroyQueue[i];
                if (obj.m_Destroyed) continue;
                try { obj.DestroyNow(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            s_DestroyQueue.Clear();
        }
    }
}
