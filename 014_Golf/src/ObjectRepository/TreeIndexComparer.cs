/*
 * Orders tree items ascending by TreeIndex through one shared stateless instance.
 */
using System.Collections.Generic;

using MeldaRo.ObjectRepository.Interfaces;

namespace MeldaRo.ObjectRepository
{
    public class TreeIndexComparer : IComparer<ITreeViewItem>
    {
        public static readonly TreeIndexComparer Instance = new TreeIndexComparer();

        public int Compare(ITreeViewItem x, ITreeViewItem y)
        {
            // If either item is null they compare as equal.
            if ((x == null) || (y == null))
                return 0;

            int xIndex = x.TreeIndex;
            int yIndex = y.TreeIndex;

            // For example, indexes 3 and 5 give -1, and 5 and 5 give 0.
            if (xIndex < yIndex)
            {
                return -1;
            }
            if (xIndex == yIndex)
            {
                return 0;
            }
            return 1;
        }
    }
}
