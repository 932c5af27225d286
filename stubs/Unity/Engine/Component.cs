// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public Component()
        {
            m_GameObject = GameObject.s_Constructing;
        }

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject != null ? m_GameObject.m_Transform : null;

        internal override string GetNameCore() => m_GameObject != null ? m_GameObject.name : base.GetNameCore();
        internal override void SetNameCore(string value)
        {
            if (m_GameObject != null) m_GameObject.name = value;
            else base.SetNameCore(value);
        }

        public T GetComponent<T>() => m_GameObject != null ? m_GameObject.GetComponent<T>() : default;
        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
        public T[] GetComponents<T>() => m_GameObject != null ? m_GameObject.GetComponents<T>() : new T[0];
        public T GetComponentInChildren<T>() => m_GameObject != null ? m_GameObject.GetComponentInChildren<T>(false) : default;
        public T[] GetComponentsInChildren<T>() => m_GameObject != null ? m_GameObject.GetComponentsInChildren<T>(false) : new T[0];
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject != null ? m_GameObject.GetComponentsInChildren<T>(includeInactive) : new T[0];
        public T GetComponentInParent<T>() => m_GameObject != null ? m_GameObject.GetComponentInParent<T>(false) : default;

        internal override void DestroyNow() => Lifecycle.DestroyComponent(this);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!m_Destroyed) Lifecycle.RefreshEnabled(this);
            }
        }

        public bool isActiveAndEnabled => !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnableSent;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, null);
        }

        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);
        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, routine);
        /// <summary>
        /// StartCoroutine here gives the scheduler no method name, so coroutines it starts are
        /// never stopped by this. In Unity, StartCoroutine(string) starts coroutines that this call
        /// stops.
        /// </summary>
        public void StopCoroutine(string methodName) => Coroutines.StopByName(this, methodName);
        public void StopAllCoroutines() => Coroutines.StopAll(this);

        public void Invoke(string methodName, float time) => Invokes.Schedule(this, methodName, time);
    }
}
