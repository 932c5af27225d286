// Stand-in for the Unity engine: UnityEngine.GameObject (components, activation, find).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_AppliedActive;   // the activation state that OnEnable/OnDisable were last sent for
        internal bool m_Destroying;

        /// <summary>
        /// Any string is stored as the tag here, while Unity throws a UnityException when the tag
        /// is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, null) { }

        public GameObject(string name, params Type[] components)
        {
            SetNameCore(name);
            m_Transform = (Transform)CreateComponent(typeof(Transform));
            m_Components.Add(m_Transform);
            m_AppliedActive = true;
            EngineLoop.Register(this);
            if (components != null)
                foreach (var t in components) AddComponent(t);
        }

        // Used by Instantiate: builds an object without registering it or creating its Transform.
        internal GameObject(string name, bool forClone)
        {
            SetNameCore(name);
        }

        public GameObject gameObject => this;
        public Transform transform => m_Transform;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf) return false;
                var p = m_Transform != null ? m_Transform.m_Parent : null;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Lifecycle.RefreshActivation(this);
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains('/'))
            {
                bool rooted = name.StartsWith("/");
                var parts = name.TrimStart('/').Split('/', 2);
                foreach (var go in EngineLoop.AllGameObjects())
                {
                    if (!go || !go.activeInHierarchy || go.name != parts[0]) continue;
                    if (rooted && go.transform.parent != null) continue;
                    if (parts.Length == 1) return go;
                    var t = go.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var go in EngineLoop.AllGameObjects())
                if (go && go.activeInHierarchy && go.name == name) return go;
            return null;
        }

        // ---- components ----
        internal List<Component> ComponentsSnapshot() => new List<Component>(m_Components);
        internal int IndexOfComponent(Component c) => m_Components.IndexOf(c);
        internal Component GetComponentAtIndex(int i) => i >= 0 && i < m_Components.Count ? m_Components[i] : null;

        [ThreadStatic] internal static GameObject s_Constructing;

        internal Component CreateComponent(Type type)
        {
            var prev = s_Constructing;
            s_Constructing = this;
            try
            {
                var c = (Component)Activator.CreateInstance(type, nonPublic: true);
                c.m_GameObject = this;
                return c;
            }
            finally { s_Constructing = prev; }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// This overload is internal here, while Unity's AddComponent(Type) is public.
        /// </summary>
        internal Component AddComponent(Type componentType)
        {
            if (m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError($"AddComponent: type '{componentType}' is not a non-abstract Component type.");
                return null;
            }
            if (componentType == typeof(Transform)) return m_Transform;
            if (componentType == typeof(RectTransform))
                return EnsureRectTransform();
            if (componentType.GetCustomAttribute<DisallowMultipleComponent>(true) != null &&
                m_Components.Any(c => c.GetType() == componentType))
            {
                Debug.LogError($"Can't add component '{componentType.Name}' to {name} because such a component is already added to the game object!");
                return null;
            }
            foreach (var req in componentType.GetCustomAttributes<RequireComponent>(true))
                foreach (var rt in req.Types)
                    if (rt != null && GetComponentByType(rt) == null) AddComponent(rt);

            var comp = CreateComponent(componentType);
            m_Components.Add(comp);
            Lifecycle.OnComponentAdded(comp);
            return comp;
        }

        // A UI component needs a RectTransform: Unity swaps the Transform for one, keeping its place in the tree.
        internal RectTransform EnsureRectTransform()
        {
            if (m_Transform is RectTransform r) return r;
            var old = m_Transform;
            var rt = (RectTransform)CreateComponent(typeof(RectTransform));
            rt.TakeOver(old);
            m_Components[0] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        private Component GetComponentByType(Type t)
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && c is T t) return t;
            return default;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components)
                if (!c.m_Destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        /// <summary>
        /// This overload is internal here, while Unity's GetComponentInChildren&lt;T&gt;(bool
        /// includeInactive) is public.
        /// </summary>
        internal T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in SelfAndDescendants(includeInactive))
            {
                var c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var go in SelfAndDescendants(includeInactive))
                list.AddRange(go.GetComponents<T>());
            return list.ToArray();
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        /// <summary>
        /// This overload is internal here, while Unity's GetComponentInParent&lt;T&gt;(bool
        /// includeInactive) is public.
        /// </summary>
        internal T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        private IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in m_Transform.m_Children.ToArray())
                foreach (var go in child.gameObject.SelfAndDescendants(includeInactive))
                    yield return go;
        }

        internal override void DestroyNow() => Lifecycle.DestroyGameObject(this);
    }
}
