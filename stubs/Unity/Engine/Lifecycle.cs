// Stand-in for the Unity engine: object lifetime (activation, engine messages, destruction) and the message lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal static void OnComponentAdded(Component comp)
        {
            if (comp is not MonoBehaviour mb) return;
            EngineLoop.s_Behaviours.Add(mb);
            var go = mb.m_GameObject;
            if (!go.activeInHierarchy) return;
            Activate(mb);
        }

        // Awake once, then OnEnable when the behaviour is enabled, for a behaviour on an active object.
        private static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Send(mb, Messages.Kind.Awake);
            }
            if (!mb.m_Destroyed && mb.m_Enabled && !mb.m_EnableSent && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnableSent = true;
                Messages.Send(mb, Messages.Kind.OnEnable);
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            if (mb.m_EnableSent)
            {
                mb.m_EnableSent = false;
                Messages.Send(mb, Messages.Kind.OnDisable);
            }
        }

        internal static void RefreshEnabled(Behaviour b)
        {
            if (b is not MonoBehaviour mb || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled) Activate(mb);
            else Deactivate(mb);
        }

        // Sends Awake/OnEnable or OnDisable through a subtree whose activeInHierarchy may have changed.
        internal static void RefreshActivation(GameObject go)
        {
            if (go.m_Destroyed) return;
            bool now = go.activeInHierarchy;
            if (now != go.m_AppliedActive)
            {
                go.m_AppliedActive = now;
                foreach (var c in go.ComponentsSnapshot())
                {
                    if (c is not MonoBehaviour mb || mb.m_Destroyed) continue;
                    if (now) Activate(mb);
                    else
                    {
                        Deactivate(mb);
                        Coroutines.StopAll(mb);
                    }
                }
            }
            if (go.m_Transform == null) return;
            foreach (var child in go.m_Transform.m_Children.ToArray())
                RefreshActivation(child.gameObject);
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                if (mb.m_Awoken) Messages.Send(mb, Messages.Kind.OnDestroy);
                Coroutines.StopAll(mb);
                Invokes.CancelAll(mb);
                EngineLoop.s_Behaviours.Remove(mb);
            }
            c.m_GameObject?.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed || go.m_Destroying) return;
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (var g in all) g.m_Destroying = true;
            foreach (var g in all)
                foreach (var c in g.ComponentsSnapshot())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed)
                    {
                        Deactivate(mb);
                        Coroutines.StopAll(mb);
                    }
            foreach (var g in all)
                foreach (var c in g.ComponentsSnapshot())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken)
                        Messages.Send(mb, Messages.Kind.OnDestroy);
            var t = go.m_Transform;
            if (t?.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
            foreach (var g in all)
            {
                foreach (var c in g.m_Components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        Coroutines.StopAll(mb);
                        Invokes.CancelAll(mb);
                        EngineLoop.s_Behaviours.Remove(mb);
                    }
                    c.m_Destroyed = true;
                }
                g.m_Destroyed = true;
                g.m_AppliedActive = false;
                EngineLoop.Unregister(g);
            }
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            if (go.m_Transform == null) return;
            foreach (var child in go.m_Transform.m_Children)
                Collect(child.gameObject, into);
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (var go in EngineLoop.s_GameObjects)
            {
                if (go.m_Transform == t) return i;
                if (go.m_Transform != null && go.m_Transform.m_Parent == null) i++;
            }
            return -1;
        }

        private static IEnumerable<GameObject> Roots()
        {
            foreach (var go in EngineLoop.AllGameObjects())
                if (!go.m_Destroyed && go.m_Transform != null && go.m_Transform.m_Parent == null) yield return go;
        }

        internal static void DestroySceneObjects()
        {
            foreach (var go in Roots())
                if (!go.m_DontDestroyOnLoad) DestroyGameObject(go);
        }

        internal static void DestroyAll()
        {
            foreach (var go in Roots()) DestroyGameObject(go);
        }
    }

    // Engine messages, found by name on MonoBehaviour subclasses whatever their accessibility; cached per type.
    internal static class Messages
    {
        internal enum Kind { Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationQuit, Count }

        private static readonly Dictionary<Type, MethodInfo[]> s_Cache = new Dictionary<Type, MethodInfo[]>();

        private static MethodInfo[] For(Type type)
        {
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(type, out var methods)) return methods;
                methods = new MethodInfo[(int)Kind.Count];
                for (int k = 0; k < methods.Length; k++)
                    methods[k] = Find(type, ((Kind)k).ToString(), Type.EmptyTypes);
                s_Cache[type] = methods;
                return methods;
            }
        }

        internal static MethodInfo Find(Type type, string name, Type[] parameters)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, flags, null, parameters, null);
                if (m != null) return m;
            }
            return null;
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        internal static void Send(MonoBehaviour mb, Kind kind)
        {
            var m = For(mb.GetType())[(int)kind];
            if (m != null) Call(mb, m, null);
        }

        // Start may be a coroutine.
        internal static void SendStart(MonoBehaviour mb)
        {
            var m = For(mb.GetType())[(int)Kind.Start];
            if (m == null) return;
            if (Call(mb, m, null) is IEnumerator routine && mb.isActiveAndEnabled)
                Coroutines.Start(mb, routine, null);
        }

        internal static void SendToStarted(Kind kind)
        {
            foreach (var mb in EngineLoop.s_Behaviours.ToArray())
            {
                if (!mb.m_Started || !mb.isActiveAndEnabled) continue;
                var m = For(mb.GetType())[(int)kind];
                if (m != null) Call(mb, m, null);
            }
        }

        internal static void SendToAll(Kind kind)
        {
            foreach (var mb in EngineLoop.s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed) continue;
                var m = For(mb.GetType())[(int)kind];
                if (m != null) Call(mb, m, null);
            }
        }
    }

    // MonoBehaviour.Invoke: calls a method by name after a delay in game time.
    internal static class Invokes
    {
        private sealed class Pending
        {
            internal MonoBehaviour Owner;
            internal MethodInfo Method;
            internal float Due;
        }

        private static readonly List<Pending> s_Pending = new List<Pending>();

        internal static void Schedule(MonoBehaviour owner, string methodName, float time)
        {
            var m = methodName == null ? null : Messages.Find(owner.GetType(), methodName, Type.EmptyTypes);
            if (m == null)
            {
                Debug.LogError($"Trying to Invoke method: {owner.GetType().Name}.{methodName} couldn't be called.");
                return;
            }
            s_Pending.Add(new Pending { Owner = owner, Method = m, Due = Time.s_Time + Math.Max(0f, time) });
        }

        internal static void RunDue()
        {
            foreach (var p in s_Pending.ToArray())
            {
                if (p.Due > Time.s_Time || !s_Pending.Contains(p)) continue;
                s_Pending.Remove(p);
                if (!p.Owner.m_Destroyed) Messages.Call(p.Owner, p.Method, null);
            }
        }

        internal static void CancelAll(MonoBehaviour owner) => s_Pending.RemoveAll(p => p.Owner == (object)owner);
        internal static void Clear() => s_Pending.Clear();
    }
}
