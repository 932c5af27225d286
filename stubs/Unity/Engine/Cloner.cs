// Stand-in for the Unity engine: Object.Instantiate's copy of a GameObject hierarchy, done the way Unity's serializer does it:
// each clone component starts from its constructor, then takes the original's serialized fields, with references to
// objects inside the copied hierarchy pointing at their copies. The engine stand-in's own components copy all fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 10;
        private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        private static readonly MethodInfo s_MemberwiseClone =
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static GameObject CloneGameObject(GameObject original, Transform parent, bool worldPositionStays)
        {
            var map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var clones = new List<GameObject>();
            var root = CloneTree(original, null, map, pairs, clones);
            root.name = original.name + "(Clone)";

            foreach (var (src, dst) in pairs)
                if (!(src is Transform)) CopyFields(src, dst, map);

            // Without a parent the clone stands where the original stands; with one it keeps the original's local
            // values unless worldPositionStays.
            var rt = root.m_Transform;
            var worldPos = original.m_Transform.position;
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
            }
            if (parent == null || worldPositionStays) rt.position = worldPos;
            foreach (var go in clones)
            {
                EngineLoop.Register(go);
                foreach (var c in go.m_Components)
                    if (c is MonoBehaviour mb) EngineLoop.s_Behaviours.Add(mb);
            }
            Lifecycle.RefreshActivation(root);
            return root;
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map,
            List<(Component, Component)> pairs, List<GameObject> clones)
        {
            var go = new GameObject(src.name, forClone: true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            map[src] = go;
            clones.Add(go);
            foreach (var c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                var copy = go.CreateComponent(c.GetType());
                if (c is Transform st)
                {
                    var t = (Transform)copy;
                    t.CopyValuesFrom(st);
                    go.m_Transform = t;
                    if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
                }
                else if (c is Behaviour b)
                    ((Behaviour)copy).m_Enabled = b.m_Enabled;
                go.m_Components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.m_Transform.m_Children)
                CloneTree(child.gameObject, go.m_Transform, map, pairs, clones);
            return go;
        }

        private static bool IsEngineBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && !IsEngineBase(t) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == s_EngineAssembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType)
                    {
                        if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType)) continue;  // runtime listeners stay behind
                    }
                    else if (!IsSerialized(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType, 0);
        }

        private static bool IsSerializableType(Type t, int depth)
        {
            if (depth > MaxDepth) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            // Serializable System structs such as DateTime or decimal pass here and are copied to
            // the clone, unlike Unity, which does not serialize them and leaves the clone with its
            // constructor's value.
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
            return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case UnityEventBase e:
                    return Activator.CreateInstance(e.GetType(), nonPublic: true);
                case string _:
                case Delegate _:
                    return value;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || depth > MaxDepth) return value;
            if (value is Array array)
            {
                if (array.Rank != 1) return value;
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)value;
                var copy = (IList)Activator.CreateInstance(type, list.Count);
                foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (!type.IsValueType && type.IsSerializable && type.Namespace?.StartsWith("System") != true)
            {
                // Nested serializable objects keep every field through MemberwiseClone, including
                // private fields without SerializeField and NonSerialized fields, and only
                // non-primitive, non-enum fields are then deep-copied. Unity instead rebuilds the
                // nested object from its constructor and copies only its serialized fields.
                var copy = s_MemberwiseClone.Invoke(value, null);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum)
                            f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }

        private sealed class ReferenceComparer : IEqualityComparer<Object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object x, Object y) => ReferenceEquals(x, y);
            public int GetHashCode(Object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }
}
