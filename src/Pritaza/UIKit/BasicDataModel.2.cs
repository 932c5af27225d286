/*
 * List model that converts source items into view items with a function of the index and the item.
 * It reports every change only as a whole-list dump. SetData rebuilds the converted list and
 * raises OnDumpData with it. The per-item events accept subscribers but never keep them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritaza.UIKit
{
    public class BasicDataModel<T1, T2> : IDataModel<T1>, IDataModelEvent<T1>
    {
        private readonly Func<int, T2, T1> funcConv;
        private List<T1> list;

        public IReadOnlyList<T1> Data => this.list;

        public BasicDataModel(Func<int, T2, T1> conv, List<T1> l)
        {
            this.funcConv = conv;
            this.list = l;
        }

        public BasicDataModel(Func<int, T2, T1> conv) : this(conv, new List<T1>())
        {
        }

        private event Action<IReadOnlyList<T1>> OnDumpData;

        event Action<IReadOnlyList<T1>> IDataModelEvent<T1>.OnDumpData
        {
            add => this.OnDumpData += value;
            remove => this.OnDumpData -= value;
        }

        event Action<int, T1> IDataModelEvent<T1>.OnUpdateItem
        {
            add {}
            remove {}
        }

        event Action<int, T1> IDataModelEvent<T1>.OnAddItem
        {
            add {}
            remove {}
        }

        event Action<int> IDataModelEvent<T1>.OnRemoveItem
        {
            add {}
            remove {}
        }

        event Action IDataModelEvent<T1>.OnClearItem
        {
            add {}
            remove {}
        }

        public void SetData(List<T2> data)
        {
            // Select hands over (value, index), and this lambda reorders them for the converter;
            // e.g. [a, b] becomes [conv(0, a), conv(1, b)].
            this.list = data.Select((value, index) => this.funcConv(index, value)).ToList();
            this.UpdateData();
        }

        private void UpdateData()
        {
            OnDumpData?.Invoke(this.Data);
        }
    }
}
