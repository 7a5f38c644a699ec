using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration
{
    /// <summary>
    /// A sorted observable list (see <see cref="ObservableSortedList{T}"/>) that holds every item only once: adding an
    /// item that is already in the list leaves the list unchanged.
    /// </summary>
    public class ObservableSortedUniqueList<T> : ObservableSortedList<T>
    {
        protected override void InsertItem(int index, T item)
        {
            if (!Contains(item))
            {
                base.InsertItem(index, item);
            }
        }
    }
}
