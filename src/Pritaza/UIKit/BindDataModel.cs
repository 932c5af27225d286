/*
 * Keeps an unconverted copy of an ObservableCollection. BindData copies the source into the base
 * list, hooks the base Update to that copy, and subscribes to the source. Every source change is
 * then replayed on the copy and surfaces as the base class's per-item events. Binding again
 * unsubscribes the previous source first.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Pritaza.UIKit
{
    public class BindDataModel<T> : BaseDataModel<T>
    {
        private ObservableCollection<T> source;

        public BindDataModel() { }

        public void BindData(ObservableCollection<T> data)
        {
            // On the first bind source is null, so the new data is unsubscribed instead, which
            // prevents a second subscription to it.
            this.UnbindData(this.source ?? data);
            this.source = data;
            // The copy is a separate collection, so edits made to it do not reach the source.
            this.list = new ObservableCollection<T>(data.ToList());
            this.list.CollectionChanged += this.Update;

            data.CollectionChanged += SourceUpdate;
        }

        public void UnbindData(ObservableCollection<T> data)
        {
            data.CollectionChanged -= SourceUpdate;
        }

        private void SourceUpdate(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // Items are inserted at the source's index, so the copy keeps the
                        // source's order.
                        for (int i = 0; i < e.NewItems.Count; ++i)
                            this.list.Insert(e.NewStartingIndex + i, (T)e.NewItems[i]);
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        // Removing from the highest index down keeps the lower indices valid; e.g.
                        // removing 3 items at 2 removes indices 4, 3 and 2.
                        for (int i = e.OldItems.Count - 1; i >= 0; --i)
                            this.list.RemoveAt(e.OldStartingIndex + i);
                        break;
                    }
                case NotifyCollectionChangedAction.Replace:
                    {
                        for (int i = 0; i < e.NewItems.Count; ++i)
                            this.list[e.NewStartingIndex + i] = (T)e.NewItems[i];
                        break;
                    }
                case NotifyCollectionChangedAction.Reset:
                    {
                        this.list.Clear();
                        break;
                    }
                case NotifyCollectionChangedAction.Move:
                    {
                        // A single move is replayed as one move on the copy, which the base
                        // reports as two updates.
                        this.list.Move(e.OldStartingIndex, e.NewStartingIndex);
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
