/*
 * Combines list access with collection and property change events and adds Move, which
 * SynchronizeCollectionTo calls to forward Move events.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace MeldaRo.Tools
{
    public interface ICollectionChanged<T> : INotifyCollectionChanged, INotifyPropertyChanged, IList<T>
    {
        void Move( int oldIndex, int newIndex );
    }
}
