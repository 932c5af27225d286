// Stand-in for the Unity engine: UnityEngine.Pool.ObjectPool<T> (a stack-based object pool).
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    /// <summary>
    /// This pool keeps no counts and has no Clear or Dispose, all of which Unity's
    /// ObjectPool&lt;T&gt; has.
    /// </summary>
    public class ObjectPool<T> where T : class
    {
        private readonly Stack<T> m_Stack;
        private readonly Func<T> m_CreateFunc;
        private readonly Action<T> m_ActionOnGet;
        private readonly Action<T> m_ActionOnRelease;
        private readonly Action<T> m_ActionOnDestroy;
        private readonly bool m_CollectionCheck;
        private readonly int m_MaxSize;

        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null,
            Action<T> actionOnDestroy = null, bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            if (createFunc == null) throw new ArgumentNullException(nameof(createFunc));
            if (maxSize <= 0) throw new ArgumentException("Max Size must be greater than 0", nameof(maxSize));
            m_Stack = new Stack<T>(defaultCapacity);
            m_CreateFunc = createFunc;
            m_ActionOnGet = actionOnGet;
            m_ActionOnRelease = actionOnRelease;
            m_ActionOnDestroy = actionOnDestroy;
            m_CollectionCheck = collectionCheck;
            m_MaxSize = maxSize;
        }

        public T Get()
        {
            T element = m_Stack.Count == 0 ? m_CreateFunc() : m_Stack.Pop();
            m_ActionOnGet?.Invoke(element);
            return element;
        }

        public void Release(T element)
        {
            if (m_CollectionCheck && m_Stack.Count > 0 && m_Stack.Contains(element))
                throw new InvalidOperationException("Trying to release an object that has already been released to the pool.");
            m_ActionOnRelease?.Invoke(element);
            if (m_Stack.Count < m_MaxSize)
                m_Stack.Push(element);
            else
                m_ActionOnDestroy?.Invoke(element);
        }
    }
}
