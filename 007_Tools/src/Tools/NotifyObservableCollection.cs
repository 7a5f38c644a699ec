using System.Collections.Specialized;
using System.ComponentModel;

namespace MeldaRo.Tools
{
    /// <summary>
    /// An observable collection that also reports a change of one of its items' properties, as a reset of the
    /// collection, so that views and filters over the items are brought up to date.
    /// </summary>
    public class NotifyObservableCollection<T> : ObservableCollectionEx<T>
    {
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Subscribe(item);
        }

        protected override void SetItem(int index, T item)
        {
            Unsubscribe(this[index]);
            base.SetItem(index, item);
            Subscribe(item);
        }

        protected override void RemoveItem(int index)
        {
            Unsubscribe(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                Unsubscribe(item);
            }
            base.ClearItems();
        }

        private void Subscribe(T item)
        {
            if (item is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged += ItemOnPropertyChanged;
            }
        }

        private void Unsubscribe(T item)
        {
            if (item is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged -= ItemOnPropertyChanged;
            }
        }

        private void ItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
