// Stand-in for the Unity engine: UnityEngine.Events (UnityAction delegates and UnityEvent with runtime listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_Calls = new List<Delegate>();

        // Persistent listeners are the ones wired in the editor; there are no scene or prefab files here.
        public int GetPersistentEventCount() => 0;

        public void RemoveAllListeners() => m_Calls.Clear();

        internal void AddCall(Delegate call)
        {
            if (call != null) m_Calls.Add(call);
        }

        internal void RemoveCall(Delegate call)
        {
            int i = m_Calls.IndexOf(call);
            if (i >= 0) m_Calls.RemoveAt(i);
        }

        // Listeners added while the event runs are called from the next Invoke on.
        internal void InvokeCalls(Action<Delegate> call)
        {
            foreach (var d in m_Calls.ToArray()) call(d);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() => InvokeCalls(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) => InvokeCalls(d => ((UnityAction<T0>)d)(arg0));
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public UnityEvent() { }
        public void Invoke(T0 arg0, T1 arg1) => InvokeCalls(d => ((UnityAction<T0, T1>)d)(arg0, arg1));
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public UnityEvent() { }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) => InvokeCalls(d => ((Action<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3));
    }
}
