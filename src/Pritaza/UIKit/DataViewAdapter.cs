/*
 * Wraps delegates in the data view interfaces so DataViewController can take plain lambdas. Each
 * adapter stores its delegate, or two for the factory, and calls it when the interface method
 * runs. With a null delegate, update and cleanup do nothing, the factory creates null and removes
 * nothing, the filter rejects every item, and naming returns "nameless".
 */
using System;
using UnityEngine;

namespace Pritaza.UIKit
{
    class DataViewUpdateDelegateAdapter<T> : IDataViewUpdate<T>
    {
        readonly Action<GameObject, T> action;

        public void UpdateData(GameObject gameObject, T data)
        {
            this.action?.Invoke(gameObject, data);
        }

        public DataViewUpdateDelegateAdapter(Action<GameObject, T> a) => this.action = a;
    }

    class DataViewCleanupDelegateAdapter<T> : IDataViewCleanup<T>
    {
        readonly Action<GameObject, T> action;

        public void CleanupData(GameObject gameObject, T data)
        {
            this.action?.Invoke(gameObject, data);
        }

        public DataViewCleanupDelegateAdapter(Action<GameObject, T> a) => this.action = a;
    }

    class DataViewFactoryDelegateAdapter : IDataViewFactory
    {
        readonly Func<Transform, GameObject> func;

        readonly Action<GameObject> action;

        public GameObject CreateView(Transform transform)
        {
            return this.func?.Invoke(transform);
        }

        public void RemoveView(GameObject gameObject)
        {
            this.action?.Invoke(gameObject);
        }

        /// <summary>
        /// The remove action is optional; DataViewController's delegate overload passes Destroy
        /// when none is given.
        /// </summary>
        public DataViewFactoryDelegateAdapter(Func<Transform, GameObject> f, Action<GameObject> a = null)
        {
            this.func = f;
            this.action = a;
        }
    }

    class DataViewFilterDelegateAdapter<T> : IDataViewFilter<T>
    {
        readonly Func<T, bool> func;

        public bool FilterData(T data)
        {
            return this.func?.Invoke(data) ?? false;
        }

        public DataViewFilterDelegateAdapter(Func<T, bool> f) => this.func = f;
    }
	class DataViewNamingDelegateAdapter<T> : IDataViewNaming<T>
	{
        readonly Func<int, T, string> func;

		public string SetName(int index, T data)
		{
			return this.func?.Invoke(index, data) ?? "nameless";
		}

        public DataViewNamingDelegateAdapter(Func<int, T, string> f) => this.func = f;
	}
}
