/*
 * Keeps a converted mirror of an ObservableCollection. BindData builds the converted list, hooks
 * the base Update to it, and subscribes to the source. From then on each source add, remove,
 * replace, clear or move is replayed on the mirror, which raises the base class's per-item events.
 * Only one source stays subscribed, because binding first unsubscribes the previous one.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Pritaza.UIKit
{
    public class BindDataModel<T1, T2> : BaseDataModel<T1>
    {
        Func<int, T2, T1> funcConv;

        ObservableCollection<T2> source;

        public BindDataModel() { }

        public void BindData(ObservableCollection<T2> data, Func<int, T2, T1> conv)
        {
            // On the first bind source is null, so the new data is unsubscribed instead, which
            // prevents a second subscription if it was already hooked.
            this.UnbindData(this.source ?? data);

            // The converter is assigned after the unbind because UnbindData sets it to null.
            this.funcConv = conv;

            this.list = new ObservableCollection<T1>(data.Select((value, index) => funcConv(index, value)).ToList());

            this.list.CollectionChanged += this.Update;

            data.CollectionChanged += SourceUpdate;
            this.source = data;
        }

        public void UnbindData(ObservableCollection<T2> data)
        {
            this.funcConv = null;
            data.CollectionChanged -= SourceUpdate;
        }

        private void SourceUpdate(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // The converter gets source positions; e.g. two items added at 3 become
                        // conv(3, x) and conv(4, y).
                        for (int i = 0; i < e.NewItems.Count; ++i)
                            this.list.Insert(e.NewStartingIndex + i, this.funcConv(e.NewStartingIndex + i, (T2)e.NewItems[i]));
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        // Removing from the highest index down keeps the lower indices valid; e.g.
                        // removing 2 items at 5 removes index 6 and then index 5.
                        for (int i = e.OldItems.Count - 1; i >= 0; --i)
                            this.list.RemoveAt(e.OldStartingIndex + i);
                        break;
                    }
                case NotifyCollectionChangedAction.Replace:
                    {
                        for (int i = 0; i < e.NewItems.Count; ++i)
                            this.list[e.NewStartingIndex + i] = this.funcConv(e.NewStartingIndex + i, (T2)e.NewItems[i]);
                        break;
                    }
                case NotifyCollectionChangedAction.Reset:
                    {
                        this.list.Clear();
                        break;
                    }
                case NotifyCollectionChangedAction.Move:
                    {
                        this.list.Move(e.OldStartingIndex, e.NewStartingIndex);
                        break;
                    }
                default:
                    break;
            }
        }
    }
}
