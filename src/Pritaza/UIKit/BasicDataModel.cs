/*
 * List model that holds the list it is given and announces each replacement as a whole-list dump.
 * The per-item events ignore their subscribers. SetData stores the reference itself, so later
 * edits to that list show up in Data without any event.
 */
using System;
using System.Collections.Generic;

namespace Pritaza.UIKit
{
    public class BasicDataModel<T> : IDataModel<T>, IDataModelEvent<T>
    {
        public IReadOnlyList<T> Data { get; private set; }

        public BasicDataModel(List<T> l)
        {
            this.Data = l;
        }

        public BasicDataModel() : this(new List<T>())
        {
        }

        private event Action<IReadOnlyList<T>> OnDumpData;

        event Action<IReadOnlyList<T>> IDataModelEvent<T>.OnDumpData
        {
            add => this.OnDumpData += value;
            remove => this.OnDumpData -= value;
        }

        event Action<int, T> IDataModelEvent<T>.OnUpdateItem
        {
            add {}
            remove {}
        }

        event Action<int, T> IDataModelEvent<T>.OnAddItem
        {
            add {}
            remove {}
        }

        event Action<int> IDataModelEvent<T>.OnRemoveItem
        {
			add {}
			remove {}
		}

		event Action IDataModelEvent<T>.OnClearItem
		{
			add {}
			remove {}
		}

		public void SetData(List<T> data)
		{
			this.Data = data;
			this.UpdateData();
        }

        /// <summary>
        /// This overload accepts any read-only list, such as another model's Data, without a cast
        /// to List.
        /// </summary>
        public void SetData(IReadOnlyList<T> data)
        {
            this.Data = data;
			this.UpdateData();
		}

        private void UpdateData()
        {
            OnDumpData?.Invoke(this.Data);
        }
    }
}
