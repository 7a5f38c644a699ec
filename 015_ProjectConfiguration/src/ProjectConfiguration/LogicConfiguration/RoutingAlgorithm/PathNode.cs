/*
 * Represents one routing grid cell. It holds the cell's coordinates and a cost, and the cell is
 * walkable only while that cost is positive. It also keeps a counter of how many routes occupy the
 * cell.
 */
using System;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.RoutingAlgorithm
{
  public class PathNode
  {
    private int myCost;
    private int myIsTaken;

    public PathNode(int x, int y, int cost)
    {
      X = x;
      Y = y;
      Cost = cost;
    }

    public int X { get; private set; }
    public int Y { get; private set; }

    public bool IsWalkable()
    {
      return myCost > 0;
    }

    public bool IsTaken()
    {
      return myIsTaken > 0;
    }

    /// <summary>
    /// Each call must be paired with WasReleased, so the counter matches the number of routes on
    /// the cell.
    /// </summary>
    internal void WasTaken()
    {
      ++myIsTaken;
    }

    internal void WasReleased()
    {
      --myIsTaken;
    }

    public bool EqualsPosition(PathNode node)
    {
      return X == node.X && Y == node.Y;
    }

    public override string ToString()
    {
      return string.Format("{0},{1} ({2})", X, Y, Cost);
    }

    public int Cost
    {
      get
      {
        return myCost;
      }
      set
      {
        myCost =  value;
      }
    }

    /// <summary>
    /// Manhattan distance; e.g. (1,2) to (4,0) gives 3 + 2 = 5.
    /// </summary>
    public int GetDistance(PathNode otherNode)
    {
      return Math.Abs(X - otherNode.X) + Math.Abs(Y - otherNode.Y);
    }
  }
}
