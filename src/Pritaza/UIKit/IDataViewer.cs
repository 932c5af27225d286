using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pritaza.UIKit
{
    /// <summary>
    /// Change notifications for a list. OnDumpData delivers the whole list, and the other events
    /// deliver changes one at a time.
    /// </summary>
    public interface IDataModelEvent<T>
    {
        event Action<IReadOnlyList<T>> OnDumpData;

        /// <summary>
        /// index, new value
        /// </summary>
        event Action<int, T> OnUpdateItem;

        /// <summary>
        /// index, new value
        /// </summary>
        event Action<int, T> OnAddItem;

        /// <summary>
        /// index of removed item
        /// </summary>
        event Action<int> OnRemoveItem;

        event Action OnClearItem;
    }

    public interface IDataModel<T> {
        IReadOnlyList<T> Data { get; }
    }

    public interface IDataViewFactory
    {
        GameObject CreateView(Transform transform);
        void RemoveView(GameObject gameObject);
    }

    public interface IDataViewNaming<T>
    {
        /// <summary>
        /// returns the name of the view for the given index
        /// </summary>
        /// <returns>name</returns>
        string SetName(int index, T data);
    }

    public interface IDataViewFilter<T> {
        bool FilterData(T data);
    }

    public interface IDataViewUpdate<T> {
        void UpdateData(GameObject gameObject, T data);
    }

    public interface IDataViewCleanup<T>
    {
        void CleanupData(GameObject gameObject, T data);
    }
}
