using System.Collections.Generic;
using MeldaRo.ObjectRepository.Interfaces;

namespace MeldaRo.Tools
{
    /// <summary>
    /// An observable collection that inserts every new item at its sorted place: by the given comparer, else by
    /// <see cref="ITreeViewItem.TreeIndex"/>; equal items keep the order in which they were added.
    /// </summary>
    public class ObservableSortedList<T> : ObservableCollectionEx<T>
    {
        private readonly IComparer<T> myComparer;

        public ObservableSortedList(IComparer<T> comparer = null)
        {
            myComparer = comparer ?? Comparer<T>.Create(
                (x, y) => x is ITreeViewItem left && y is ITreeViewItem right ? left.TreeIndex.CompareTo(right.TreeIndex) : 0);
        }

        public ObservableSortedList(IEnumerable<T> items, IComparer<T> comparer = null)
            : this(comparer)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            index = Count;
            while (index > 0 && myComparer.Compare(this[index - 1], item) > 0)
            {
                index--;
            }
            base.InsertItem(index, item);
        }
    }
}
