using System.Collections.Generic;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.RoutingAlgorithm
{
  /// <summary>
  /// Binary min-heap ordered by the comparer. Each element's Index always mirrors its slot in the
  /// list, which is what lets Update find an item without searching.
  /// </summary>
  internal sealed class PriorityQueue<T> where T : IIndexedObject
  {
    private readonly IComparer<T> myComparer;
    private readonly List<T> myInnerList = new List<T>();
    public PriorityQueue(IComparer<T> comparer)
    {
      myComparer = comparer;
    }

    public void Clear()
    {
      myInnerList.Clear();
    }

    public T Pop()
    {
      // assume pq is not empty; up to user to ensure
      // remember the top
      var result = myInnerList[0];
      var index = 0;
      // remove the root
      myInnerList[0] = myInnerList[myInnerList.Count - 1];
      var item = myInnerList[0];
      item.Index = 0;

      myInnerList.RemoveAt(myInnerList.Count - 1);

      // This is set after the root's Index on purpose: when only one item was queued, result and
      // item are the same object and must end at -1.
      result.Index = -1;
      // sift down
      while (true)
      {
        var previousParent = index;
        var leftChild = 2 * index + 1;
        var rightChild = 2 * index + 2;
        // The smaller child wins, and ties leave the parent in place, so equal items are never
        // swapped.
        if (myInnerList.Count > leftChild && OnCompare(index, leftChild) > 0)
        {
          index = leftChild;
        }

        if (myInnerList.Count > rightChild && OnCompare(index, rightChild) > 0)
        {
          index = rightChild;
        }

        if (index == previousParent)
        {
          break;
        }

        SwitchElements(index, previousParent);
      }

      return result;
    }

    public void Push(T item)
    {
      // Note - separate index variable avoids property access

      // append item to end of heap
      var ndx = myInnerList.Count;
      item.Index = myInnerList.Count;
      myInnerList.Add(item);

      while (true)
      {
        // done if we reached the root
        if (ndx == 0)
          break;

        // if item is >= parent, done
        var parent = (ndx - 1) / 2;
        // Parent of slot n is (n - 1) / 2, e.g. slot 5 and slot 6 both go to slot 2.
        if (OnCompare(ndx, parent) >= 0)
          break;

        // otherwise swap item and parent and recurse
        SwitchElements(ndx, parent);

        ndx = parent;
      }
    }

    /// <summary>
    /// Re-sorts an item whose cost changed. The item must still be queued with a current Index.
    /// </summary>
    public void Update(T item)
    {
      // Note - separate index variable avoids property access
      int ndx = item.Index;

      // sift up
      while (true)
      {
        // done if we reached the root
        if (ndx == 0)
          break;

        // if item is >= parent, done
        var parent = (ndx - 1) / 2;

        if (OnCompare(ndx, parent) >= 0)
          break;

        // otherwise swap item and parent and recurse
        SwitchElements(ndx, parent);
        ndx = parent;
      }


      if (ndx < item.Index)
      {
        return;
      }

      // sift down
      while (true)
      {
        var currentParent = ndx;
        var leftChild = 2 * ndx + 1;
        var rigthChild = 2 * ndx + 2;
        if (myInnerList.Count > leftChild && OnCompare(ndx, leftChild) > 0)
        {
          ndx = leftChild;
        }

        if (myInnerList.Count > rigthChild && OnCompare(ndx, rigthChild) > 0)
        {
          ndx = rigthChild;
        }

        if (ndx == currentParent)
        {
          break;
        }

        SwitchElements(ndx, currentParent);
      }
    }

    private int OnCompare(int i, int j)
    {
      return myComparer.Compare(myInnerList[i], myInnerList[j]);
    }

    /// <summary>
    /// Both indices are rewritten after the swap to keep each element's Index equal to its slot.
    /// </summary>
    private void SwitchElements(int i, int j)
    {
      var h = myInnerList[i];
      myInnerList[i] = myInnerList[j];
      myInnerList[j] = h;

      var h1 = myInnerList[i];
      h1.Index = i;
      h1 = myInnerList[j];
      h1.Index = j;
    }
  }
}
