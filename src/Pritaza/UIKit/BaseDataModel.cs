/*
 * Base for list models that report item changes one at a time. A derived class sets the protected
 * ObservableCollection and hooks Update to its CollectionChanged. Update then turns each
 * collection change into an add, remove, update or clear event for IDataModelEvent subscribers.
 * The OnDumpData event accepts subscribers but drops them, so consumers of this base receive only
 * per-item events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Pritaza.UIKit
{
    public abstract class BaseDataModel<T> : IDataModel<T>, IDataModelEvent<T>
    {
        protected ObservableCollection<T> list;

        private event Action<int, T> OnUpdateItem;
        private event Action<int, T> OnAddItem;
        private event Action<int> OnRemoveItem;
        private event Action OnClearItem;

        event Action<IReadOnlyList<T>> IDataModelEvent<T>.OnDumpData
        {
            add { }
            remove { }
        }

        event Action<int, T> IDataModelEvent<T>.OnUpdateItem
        {
            add => this.OnUpdateItem += value;
            remove => this.OnUpdateItem -= value;
        }

        event Action<int, T> IDataModelEvent<T>.OnAddItem
        {
            add => this.OnAddItem += value;
            remove => this.OnAddItem -= value;
        }

        event Action<int> IDataModelEvent<T>.OnRemoveItem
        {
            add => this.OnRemoveItem += value;
            remove => this.OnRemoveItem -= value;
        }

        event Action IDataModelEvent<T>.OnClearItem
        {
            add => this.OnClearItem += value;
            remove => this.OnClearItem -= value;
        }

        /// <summary>
        /// Each read builds a new read-only copy, so a caller's snapshot does not follow later
        /// changes to list.
        /// </summary>
        public IReadOnlyList<T> Data => this.list.ToList().AsReadOnly();

        protected void Update(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // The item is read back from list at the new index, which works because
                        // CollectionChanged fires after the collection has changed.
                        OnAddItem?.Invoke(e.NewStartingIndex, this.list[e.NewStartingIndex]);
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        OnRemoveItem?.Invoke(e.OldStartingIndex);
                        break;
                    }
                case NotifyCollectionChangedAction.Replace:
                    {
                        // A replace keeps the slot, so it is reported as an update of that index
                        // with its new item.
                        OnUpdateItem?.Invoke(e.OldStartingIndex, this.list[e.OldStartingIndex]);
                        break;
                    }
                case NotifyCollectionChangedAction.Reset:
                    {
                        OnClearItem?.Invoke();
                        break;
                    }
                case NotifyCollectionChangedAction.Move:
                    {
                        // A move is reported as two updates, the destination first and then the
                        // source, each carrying the item now at that index; e.g. a move from 1 to
                        // 3 refreshes slots 3 and 1.
                        OnUpdateItem?.Invoke(e.NewStartingIndex, this.list[e.NewStartingIndex]);
                        OnUpdateItem?.Invoke(e.OldStartingIndex, this.list[e.OldStartingIndex]);
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
