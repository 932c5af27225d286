/*
 * Keeps one GameObject per visible model item under a container. A factory creates each view, an
 * update callback fills it, and optional filter, naming and cleanup steps apply. Setting a model
 * subscribes to its events and detaches any previous model. The views are rebuilt whenever the
 * model, factory, update or filter changes, provided all three of model, factory and update are
 * set. Model events then drive incremental changes: adds and removes shift the keys of later
 * views, updates refresh a view or add or remove it by the filter, and dumps or clears rebuild
 * everything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pritaza.UIKit
{
    public class DataViewController<T>
	{
		public IDataModel<T> Model { get; private set; }

		private readonly Transform dataViewContainer;
		private IDataViewFactory dataViewFactory;
		private IDataViewUpdate<T> dataViewUpdate;
		private IDataViewCleanup<T> dataViewCleanup;
		private IDataModelEvent<T> dataModelEvent;
		private IDataViewFilter<T> dataViewFilter;
		private IDataViewNaming<T> dataViewNaming;

		/// <summary>
		/// Keys are model indices, not positions among visible views, so items the filter hides
		/// leave gaps in the keys; viewIndex holds the same keys as a list.
		/// </summary>
		private readonly Dictionary<int, StorageData> viewItem = new Dictionary<int, StorageData>();
		private readonly List<int> viewIndex = new List<int>();

		public DataViewController(Transform container)
		{
			this.dataViewContainer = container;
		}

		public void SetDataViewFactory(Func<Transform, GameObject> func, Action<GameObject> action = null)
		{
			// When no remove action is given, removed views are destroyed.
			this.SetDataViewFactory(new DataViewFactoryDelegateAdapter(func, action ?? (x => UnityEngine.Object.Destroy(x))));
		}

		public void SetDataViewFactory(IDataViewFactory factory)
		{
			this.dataViewFactory = factory;

			if (this.Model != null && this.dataViewUpdate != null)
			{
				this.Rebuild();
			}
		}

		public void SetDataViewUpdate(Action<GameObject, T> action)
		{
			this.SetDataViewUpdate(new DataViewUpdateDelegateAdapter<T>(action));
		}

		public void SetDataViewUpdate(IDataViewUpdate<T> update)
		{
			this.dataViewUpdate = update;

			if (this.Model != null && this.dataViewFactory != null)
			{
				this.Rebuild();
			}
		}

		public void SetDataViewCleanup(Action<GameObject, T> action)
		{
			this.SetDataViewCleanup(new DataViewCleanupDelegateAdapter<T>(action));
		}

		public void SetDataViewCleanup(IDataViewCleanup<T> cleanup)
		{
			this.dataViewCleanup = cleanup;
		}

		public void SetDataModel<TX>(TX model) where TX : IDataModel<T>, IDataModelEvent<T>
		{
			if (this.Model != null)
				this.CleanupModel();

			this.Model = model;
			this.dataModelEvent = model;

			this.SetupModel();

			if (this.dataViewFactory != null && this.dataViewUpdate != null)
			{
				this.Rebuild();
			}
		}

		public void SetDataViewFilter(IDataViewFilter<T> filter)
		{
			this.dataViewFilter = filter;
			
			// Without a model, a factory and an update, the new filter simply applies on the next build.
			if (this.Model != null && this.dataViewFactory != null && this.dataViewUpdate != null)
			{
				this.Rebuild();
			}
		}

		public void SetDataViewFilter(Func<T, bool> func)
		{
			this.SetDataViewFilter(new DataViewFilterDelegateAdapter<T>(func));
		}

		public void SetDataViewNaming(IDataViewNaming<T> nameing)
		{
			// Existing views are renamed at once, reading Model.Data at each key, so the keys must
			// still match model indices.
			this.dataViewNaming = nameing;

			if (this.viewItem.Count == 0)
			{
				return;
			}

			foreach (var item in this.viewItem)
			{
				this.SetName(item.Value.GameObject, item.Key, this.Model.Data[item.Key]);
			}
		}

		public void SetDataViewNaming(Func<int, T, string> func)
		{
			this.SetDataViewNaming(new DataViewNamingDelegateAdapter<T>(func));
		}

		private void SetupModel()
		{
			this.dataModelEvent.OnDumpData += this.OnDumpData;
			this.dataModelEvent.OnClearItem += this.Rebuild;
			this.dataModelEvent.OnUpdateItem += this.OnUpdateItem;
			this.dataModelEvent.OnAddItem += this.OnModelAddItem;
			this.dataModelEvent.OnRemoveItem += this.OnModelRemoveItem;
		}

		private void CleanupModel()
		{
			this.dataModelEvent.OnDumpData -= this.OnDumpData;
			this.dataModelEvent.OnClearItem -= this.Rebuild;
			this.dataModelEvent.OnUpdateItem -= this.OnUpdateItem;
			this.dataModelEvent.OnAddItem -= this.OnModelAddItem;
			this.dataModelEvent.OnRemoveItem -= this.OnModelRemoveItem;
		}

		/// <summary>
		/// Shifting first frees the key at; e.g. views keyed 0, 1, 2 with an add at 1 become 0, 2,
		/// 3, and the new view takes key 1.
		/// </summary>
		private void OnModelAddItem(int at, T value)
		{
			this.ShiftViews(at, 1);
			this.OnAddItem(at, value);
		}

		private void OnModelRemoveItem(int at)
		{
			// The view at that index goes first, then every key above it moves down; e.g. removing
			// 1 from 0, 1, 2 leaves 0, 1.
			this.OnRemoveItem(at);
			this.ShiftViews(at + 1, -1);
		}

		/// <summary>
		/// Keys are collected, removed, then re-added in separate passes, so a shifted key never
		/// collides with one not yet moved and the dictionary is not changed while it is being
		/// enumerated.
		/// </summary>
		private void ShiftViews(int from, int delta)
		{
			var moved = new List<KeyValuePair<int, StorageData>>();
			foreach (var item in this.viewItem)
			{
				if (item.Key >= from)
					moved.Add(item);
			}

			foreach (var item in moved)
			{
				this.viewItem.Remove(item.Key);
				this.viewIndex.Remove(item.Key);
			}

			foreach (var item in moved)
			{
				this.viewItem.Add(item.Key + delta, item.Value);
				this.viewIndex.Add(item.Key + delta);
			}
		}

		private void OnDumpData(IReadOnlyList<T> obj)
		{
			this.Rebuild();
		}

		private void OnUpdateItem(int at, T value)
		{
			// An existing view whose item now fails the filter is removed, while a missing view
			// goes to OnAddItem, which checks the filter again.
			if (this.viewItem.TryGetValue(at, out var data))
			{
				if (this.dataViewFilter?.FilterData(value) == false)
				{
					this.OnRemoveItem(at);
					return;
				}

				this.UpdateData(data, at, value);
			}
			else
			{
				this.OnAddItem(at, value);
			}
		}

		private void OnAddItem(int at, T value)
		{
			if (this.dataViewFilter != null && !this.dataViewFilter.FilterData(value))
			{
				return;
			}

			var obj = this.dataViewFactory.CreateView(this.dataViewContainer);
			// The view is placed at the sibling position equal to the model index.
			obj.transform.SetSiblingIndex(at);
			this.viewItem.Add(at, new StorageData {GameObject = obj});
			this.viewIndex.Add(at);

			this.UpdateData(this.viewItem[at], at, value);
		}

		private void OnRemoveItem(int at)
		{
			if (this.viewItem.TryGetValue(at, out var data))
			{
				// The cleanup stored by the last update runs before the view is handed to the
				// factory's remove step.
				data.Cleanup?.Invoke();
				this.dataViewFactory.RemoveView(data.GameObject);
				if (this.viewItem[at].GameObject)
					UnityEngine.Object.Destroy(data.GameObject);
				this.viewItem.Remove(at);
				this.viewIndex.Remove(at);
			}
		}

		private void UpdateData(StorageData data, int at, T value)
		{
			this.SetName(data.GameObject, at, value);

			// The cleanup for the previous value runs before the update. A new cleanup then
			// captures this value; StorageData is a struct, so it is written back into viewItem.
			data.Cleanup?.Invoke();
			this.dataViewUpdate.UpdateData(data.GameObject, value);
			if (this.dataViewCleanup != null)
			{
				data.Cleanup = () => this.dataViewCleanup.CleanupData(data.GameObject, value);
				this.viewItem[at] = data;
			}
		}

		private void Rebuild()
		{
			// Every model index is updated and crossed off a copy of the keys, and the keys left
			// over are removed; e.g. views 0 to 4 with 3 items remove views 3 and 4.
			var temp = new List<int>(this.viewIndex);

			for (int index = 0; index < this.Model.Data.Count; index++)
			{
				this.OnUpdateItem(index, this.Model.Data[index]);
				temp.Remove(index);
			}

			foreach (var at in temp)
			{
				this.OnRemoveItem(at);
			}
		}

		private void SetName(GameObject obj, int index, T value)
		{
			if (this.dataViewNaming == null)
				return;

			obj.name = this.dataViewNaming.SetName(index, value);
		}

		/// <summary>
		/// Holds a view and the cleanup for the value it last showed; as a struct it is copied, so
		/// changes must be stored back into viewItem.
		/// </summary>
		struct StorageData
		{
			public GameObject GameObject { get; set; }
			public Action Cleanup { get; set; }
		}
	}
}
