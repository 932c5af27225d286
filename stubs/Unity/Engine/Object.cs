// Stand-in for the Unity engine: UnityEngine.Object (lifetime, null semantics, find, instantiate, destroy).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyPending;
        internal bool m_DontDestroyOnLoad;

        public string name
        {
            get => GetNameCore();
            set => SetNameCore(value);
        }

        internal virtual string GetNameCore() => m_Name;
        internal virtual void SetNameCore(string value) => m_Name = value ?? "";

        internal bool IsAlive => !m_Destroyed;

        public override bool Equals(object other)
        {
            if (other is Object o) return CompareBaseObjects(this, o);
            if (other == null) return !IsAlive;
            return false;
        }

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => $"{name} ({GetType().FullName})";

        private static bool CompareBaseObjects(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.m_Destroyed;
            bool yNull = ReferenceEquals(y, null) || y.m_Destroyed;
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null) ) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);
        public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);
        public static implicit operator bool(Object exists) => !ReferenceEquals(exists, null) && !exists.m_Destroyed;

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!obj) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (!target) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) { target.m_DontDestroyOnLoad = true; return; }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_DontDestroyOnLoad = true;
        }

        // ---- Find ----
        private static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (var go in EngineLoop.AllGameObjects())
            {
                if (!go) continue;
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.ComponentsSnapshot())
                    if (c && type.IsInstanceOfType(c)) yield return c;
            }
        }

        public static Object FindFirstObjectByType(Type type) => FindAll(type, false).FirstOrDefault();

        public static T FindFirstObjectByType<T>() where T : Object => (T)FindAll(typeof(T), false).FirstOrDefault();

        /// <summary>
        /// The sort mode is ignored: results come in EngineLoop.AllGameObjects order, each object
        /// before its components, while Unity sorts them by instance ID when InstanceID is asked
        /// for.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object =>
            FindAll(typeof(T), false).Cast<T>().ToArray();

        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object =>
            FindAll(typeof(T), findObjectsInactive == FindObjectsInactive.Include).Cast<T>().ToArray();

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => InstantiateCore(original, null, false);
        public static Object Instantiate(Object original, Transform parent) => InstantiateCore(original, parent, false);
        public static T Instantiate<T>(T original) where T : Object => (T)InstantiateCore(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)InstantiateCore(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)InstantiateCore(original, parent, worldPositionStays);

        private static Object InstantiateCore(Object original, Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(original, null))
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original.m_Destroyed)
                throw new MissingReferenceException("The object of type '" + original.GetType().Name + "' has been destroyed but you are still trying to access it.");
            if (original is GameObject go)
                return Cloner.CloneGameObject(go, parent, worldPositionStays);
            if (original is Component comp)
            {
                var clone = Cloner.CloneGameObject(comp.gameObject, parent, worldPositionStays);
                return clone.GetComponentAtIndex(comp.gameObject.IndexOfComponent(comp));
            }
            // This is a shallow field copy, so reference-type fields such as lists stay shared
            // with the original, while Unity's Instantiate copies the object's serialized fields.
            var copy = (Object)original.MemberwiseClone();
            copy.m_Destroyed = false;
            copy.m_DestroyPending = false;
            copy.m_DontDestroyOnLoad = false;
            copy.m_Name = original.name + "(Clone)";
            return copy;
        }
    }

    public enum FindObjectsInactive { Exclude = 0, Include = 1 }
    public enum FindObjectsSortMode { None = 0, InstanceID = 1 }

    public class MissingComponentException : SystemException
    {
        public MissingComponentException(string message) : base(message) { }
    }

    public class MissingReferenceException : SystemException
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}
