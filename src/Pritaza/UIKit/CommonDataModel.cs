/*
 * Model whose list is edited directly. List exposes the base collection, and both constructors
 * hook Update to it so each edit raises a per-item event.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Pritaza.UIKit
{
    public class CommonDataModel<T> : BaseDataModel<T>
    {
        public ObservableCollection<T> List => this.list;

        public CommonDataModel()
        {
            this.list = new ObservableCollection<T>();
            this.list.CollectionChanged += this.Update;
        }

        public CommonDataModel(List<T> t)
        {
            // The given items are copied into a new collection, so later edits to the original
            // list are not seen.
            this.list = new ObservableCollection<T>(t);
            this.list.CollectionChanged += this.Update;
        }
    }
}
