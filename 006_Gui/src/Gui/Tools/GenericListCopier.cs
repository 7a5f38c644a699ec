using System;
using System.Collections.Generic;

namespace MeldaRo.Gui.Tools
{
    /// <summary>
    /// Copies a list into a new list of type <typeparamref name="TList"/> holding clones of its items.
    /// </summary>
    public static class GenericListCopier<TList, T>
        where TList : IList<T>, new()
        where T : ICloneable
    {
        public static TList CopyIList(IEnumerable<T> source)
        {
            var copy = new TList();
            foreach (var item in source)
            {
                copy.Add((T)item.Clone());
            }

            return copy;
        }
    }
}
