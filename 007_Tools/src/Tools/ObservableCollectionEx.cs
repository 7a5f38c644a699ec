using System.Collections.ObjectModel;

namespace MeldaRo.Tools
{
    /// <summary>An observable collection that can be handed out as <see cref="ICollectionChanged{T}"/>.</summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>, ICollectionChanged<T>
    {
    }
}
