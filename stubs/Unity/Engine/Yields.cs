// Stand-in for the Unity engine: yield instructions, Coroutine and AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
        public WaitForEndOfFrame() { }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
        public WaitForFixedUpdate() { }
    }

    // Polled once a frame after Update, like any nested IEnumerator: MoveNext() is keepWaiting.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_Time;
        private float m_WaitUntil = -1f;

        public WaitForSecondsRealtime(float time) { m_Time = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + m_Time;
                if (Time.realtimeSinceStartup < m_WaitUntil) return true;
                m_WaitUntil = -1f;
                return false;
            }
        }

        public override void Reset() => m_WaitUntil = -1f;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly string m_MethodName;
        internal readonly System.Collections.Generic.List<IEnumerator> m_Stack = new System.Collections.Generic.List<IEnumerator>();
        internal bool m_Done;
        // What the coroutine waits for before its next step.
        internal Coroutines.WaitKind m_Wait;
        internal float m_WaitTime;
        internal int m_WaitFrame;
        internal AsyncOperation m_WaitOp;
        internal Coroutine m_WaitCoroutine;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_MethodName = methodName;
            m_Stack.Add(routine);
        }
    }

    /// <summary>
    /// This stub has only isDone and completed; Unity's AsyncOperation also has progress, priority
    /// and allowSceneActivation.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        private bool m_IsDone;
        private Action<AsyncOperation> m_Completed;

        public bool isDone => m_IsDone;

        // As in Unity, a handler added after completion is called at once.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone) InvokeHandler(value);
                else m_Completed += value;
            }
            remove => m_Completed -= value;
        }

        // For the engine stand-in's own operations (and those of other stand-in files, such as web requests):
        // marks the operation done and raises 'completed'. Safe from any thread: off the loop thread it is posted.
        internal void Complete()
        {
            if (!EngineLoop.IsLoopThread)
            {
                EngineLoop.Post(Complete);
                return;
            }
            if (m_IsDone) return;
            m_IsDone = true;
            var handlers = m_Completed;
            m_Completed = null;
            if (handlers != null)
                foreach (Action<AsyncOperation> h in handlers.GetInvocationList()) InvokeHandler(h);
        }

        private void InvokeHandler(Action<AsyncOperation> h)
        {
            try { h(this); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }
}
