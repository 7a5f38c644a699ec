using System;
using System.Collections.Generic;
using System.Drawing;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.RoutingAlgorithm
{
  /// <summary>
  /// A* search for the route of a connection over the grid of <see cref="PathNode"/>s of a logic page.
  /// A route moves only horizontally and vertically over walkable nodes; each step costs the <see cref="PathNode.Cost"/>
  /// of the node it enters, or only <see cref="RoutingConstants.SameConnectionReward"/> on a node that another connection
  /// of the same source already uses. A change of direction is punished, and a turn from horizontal into vertical costs
  /// in addition its distance from the preferred column, so that the connections of the outputs of one port provider
  /// turn at different columns. Since these costs depend on the direction a node is entered in, each node is searched
  /// twice: entered horizontally and entered vertically.
  /// </summary>
  public class SpatialAStar<T> where T : PathNode
  {
    private readonly PriorityQueue<SearchNode> myOpenSet = new PriorityQueue<SearchNode>(new SearchNodeComparer());
    private readonly SearchNode[,,] mySearchSpace;

    public SpatialAStar(T[,] grid)
    {
      mySearchSpace = new SearchNode[grid.GetLength(0), grid.GetLength(1), 2];
      for (var x = 0; x < grid.GetLength(0); x++)
      {
        for (var y = 0; y < grid.GetLength(1); y++)
        {
          mySearchSpace[x, y, 0] = new SearchNode(grid[x, y], true);
          mySearchSpace[x, y, 1] = new SearchNode(grid[x, y], false);
        }
      }
    }

    /// <summary>
    /// Searches the cheapest route from <paramref name="start"/> (left horizontally) to <paramref name="end"/> (entered
    /// horizontally).
    /// </summary>
    /// <param name="start">The grid point of the source.</param>
    /// <param name="end">The grid point in front of the sink.</param>
    /// <param name="checkedNodes">The nodes of the other connections of the same source.</param>
    /// <param name="countOutputs">The columns from <paramref name="start"/> to the preferred column of the vertical part.</param>
    /// <returns>The nodes from start to end, or <c>null</c> if there is no route.</returns>
    public List<T> Search(Point start, Point end, ICollection<T> checkedNodes, int countOutputs)
    {
      foreach (var node in mySearchSpace)
      {
        node.Reset();
      }
      myOpenSet.Clear();

      var startNode = mySearchSpace[start.X, start.Y, 0];
      var endNode = mySearchSpace[end.X, end.Y, 0].Node;
      var turnColumn = start.X + countOutputs;
      var openCount = 1;
      startNode.IsOpen = true;
      startNode.F = Heuristic(startNode, endNode);
      myOpenSet.Push(startNode);

      while (openCount > 0)
      {
        var current = myOpenSet.Pop();
        openCount--;
        current.IsOpen = false;
        current.IsClosed = true;
        if (current.Node == endNode)
        {
          var route = new List<T>();
          for (var node = current; node != null; node = node.Parent)
          {
            route.Add(node.Node);
          }
          route.Reverse();
          return route;
        }

        foreach (var neighbor in GetNeighbors(current))
        {
          if (neighbor.IsClosed || !neighbor.Node.IsWalkable())
          {
            continue;
          }

          var isHorizontal = neighbor.IsHorizontal;
          var g = current.G + (checkedNodes.Contains(neighbor.Node) ? RoutingConstants.SameConnectionReward : neighbor.Node.Cost);
          if (current.IsHorizontal && !isHorizontal)
          {
            g += RoutingConstants.ChangeHorizontalDirectionPunishment + Math.Abs(current.X - turnColumn);
          }
          else if (!current.IsHorizontal && isHorizontal)
          {
            g += RoutingConstants.ChangeVerticalDirectionPunishment;
          }
          if (neighbor.Node == endNode && !isHorizontal)
          {
            g += RoutingConstants.ChangeVerticalDirectionPunishment;
          }

          if (neighbor.IsOpen && g >= neighbor.G)
          {
            continue;
          }

          neighbor.Parent = current;
          neighbor.G = g;
          neighbor.F = g + Heuristic(neighbor, endNode);
          if (neighbor.IsOpen)
          {
            myOpenSet.Update(neighbor);
          }
          else
          {
            neighbor.IsOpen = true;
            myOpenSet.Push(neighbor);
            openCount++;
          }
        }
      }

      return null;
    }

    private static int Heuristic(SearchNode node, T endNode)
    {
      return (Math.Abs(node.X - endNode.X) + Math.Abs(node.Y - endNode.Y)) * RoutingConstants.SameConnectionReward;
    }

    private IEnumerable<SearchNode> GetNeighbors(SearchNode node)
    {
      if (node.X > 0)
      {
        yield return mySearchSpace[node.X - 1, node.Y, 0];
      }
      if (node.X < mySearchSpace.GetLength(0) - 1)
      {
        yield return mySearchSpace[node.X + 1, node.Y, 0];
      }
      if (node.Y > 0)
      {
        yield return mySearchSpace[node.X, node.Y - 1, 1];
      }
      if (node.Y < mySearchSpace.GetLength(1) - 1)
      {
        yield return mySearchSpace[node.X, node.Y + 1, 1];
      }
    }

    #region Nested Types

    private sealed class SearchNode : IIndexedObject
    {
      public SearchNode(T node, bool isHorizontal)
      {
        Node = node;
        IsHorizontal = isHorizontal;
      }

      public int F { get; set; }
      public int G { get; set; }
      public int Index { get; set; }
      public bool IsClosed { get; set; }
      public bool IsHorizontal { get; private set; }
      public bool IsOpen { get; set; }
      public T Node { get; private set; }
      public SearchNode Parent { get; set; }
      public int X { get { return Node.X; } }
      public int Y { get { return Node.Y; } }

      public void Reset()
      {
        F = G = 0;
        IsClosed = IsOpen = false;
        Parent = null;
      }
    }

    private sealed class SearchNodeComparer : IComparer<SearchNode>
    {
      public int Compare(SearchNode x, SearchNode y)
      {
        return x.F.CompareTo(y.F);
      }
    }

    #endregion
  }
}
