/*
 * Keeps a cost grid of 10-pixel cells over a 1600 by 1200 pixel page and uses it for A* routing of
 * connections between port providers. Every cell starts at cost 2. Each port provider subtracts
 * 1024 inside its narrowed bounding box and adds small margin costs around it. Each routed
 * connection adds 42 and a taken mark to every cell it occupies. Both kinds of contribution are
 * recorded so they can be subtracted exactly when a provider moves, is dragged or removed, or a
 * route changes; the other public methods turn pixel points and edited segments into lists of grid
 * nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.RoutingAlgorithm
{
  public class Routing
  {
    private readonly SpatialAStar<PathNode> myAStar;
    /// <summary>
    /// Cells each routed connection currently claims; used to undo its cost and taken marks and to
    /// look up connections by cell.
    /// </summary>
    private readonly Dictionary<IGuiConnection, HashSet<PathNode>> myConnections;
    private readonly PathNode[,] myGrid;
    private readonly int myHeight;
    /// <summary>
    /// Per provider, the grid box last applied and the exact cost added to each cell, so it can be
    /// subtracted again.
    /// </summary>
    private readonly Dictionary<IConfigurationItemPortProvider, NodeBoundingBox> myPortProviders;
    private readonly int myWidth;

    public Routing(LogicPage logicPage)
    {
      myPortProviders = new Dictionary<IConfigurationItemPortProvider, NodeBoundingBox>();
      myConnections = new Dictionary<IGuiConnection, HashSet<PathNode>>();

      // 160 by 120 cells; the array is one larger in each dimension so indexes 160 and 120 are
      // valid.
      myWidth = ConvertToGridCoordinate(1600);
      myHeight = ConvertToGridCoordinate(1200);

      myGrid = new PathNode[myWidth + 1, myHeight + 1];

      for (var x = 0; x <= myWidth; x++)
      {
        for (var y = 0; y <= myHeight; y++)
        {
          // Base cost 2; provider and route contributions are added to and subtracted from this
          // value.
          myGrid[x, y] = new PathNode(x, y, 2);
        }
      }
      // On add, the provider is watched and its area marked. On removal it is unsubscribed, its
      // costs undone, and only then its record dropped, because undoing reads that record.
      logicPage.PortProviders.OnUpdateCollection(provider =>
                                                 {
                                                   ((INotifyPropertyChanged)provider).PropertyChanged += PortProviderOnPropertyChanged;
                                                   SetNodesForPortProvider(provider);
                                                 }, provider =>
                                                    {
                                                      ((INotifyPropertyChanged)provider).PropertyChanged -= PortProviderOnPropertyChanged;
                                                      SetNodesToOriginalContent(provider);
                                                      myPortProviders.Remove(provider);
                                                    }, true);
      // Only items that are IGuiConnection take part; their current route is claimed on add and
      // released on removal.
      logicPage.ConfigurationItemsLogic.OnUpdateCollection(configurationItemLogic =>
                                                           {
                                                             var connection = configurationItemLogic as IGuiConnection;
                                                             if (connection != null)
                                                             {
                                                               ((INotifyPropertyChanged)connection).PropertyChanged += ConnectionOnPropertyChanged;
                                                               AddRoute(connection);
                                                             }
                                                           },
                                                           configurationItemLogic =>
                                                           {
                                                             var connection = configurationItemLogic as IGuiConnection;
                                                             if (connection != null)
                                                             {
                                                               ((INotifyPropertyChanged)connection).PropertyChanged -= ConnectionOnPropertyChanged;
                                                               ReleaseRoute(connection);
                                                               myConnections.Remove(connection);
                                                             }
                                                           }, true);
      // Built after the grid is filled and given the same array, so later cost changes made here
      // affect its searches.
      myAStar = new SpatialAStar<PathNode>(myGrid);
    }

    public IEnumerable<PathNode> CalculateRouting(IConnection connection)
    {
      // Reapplies obstacle costs for source and sink if either has moved since they were last
      // applied.
      MovePortProvider((IPortProvider)connection.Source.PortProvider);
      MovePortProvider((IPortProvider)connection.Sink.PortProvider);

      // Cells of already recorded routes leaving the same source port are collected and passed to
      // the search as checkedNodes.
      var completeConnections = connection.Source.Connections.SelectMany(c => c.SubConnections).Distinct().Where(guiConnection => myConnections.ContainsKey(guiConnection)).ToList();

      var checkedNodes = new HashSet<PathNode>();
      foreach (var guiConnection in completeConnections)
      {
        foreach (var pathNode in myConnections[guiConnection])
        {
          checkedNodes.Add(pathNode);
        }
      }

      var start = ConvertToGridPoint((System.Windows.Point)connection.Source.Position);
      // The end cell is one column left of the sink's position.
      var end = ConvertToGridPoint((System.Windows.Point)connection.Sink.Position) - new Size(1, 0);

      var outputPorts = connection.Source.PortProvider.OutputPorts.ToList();
      var indexOfSourcePort = outputPorts.IndexOf(connection.Source);

      // Integer arithmetic; e.g. start.X 20, end.X 40, three outputs and source port index 1 give
      // (20 + 3) / 2 - 1 = 10.
      var countOutputs = (end.X - start.X + outputPorts.Count) / 2 - indexOfSourcePort;

      return myAStar.Search(start, end, checkedNodes, countOutputs);
    }

    /// <summary>
    /// Shifts a whole route by a pixel offset. offset / 10 is truncated toward zero, so 15 moves
    /// one cell and 9 none, unlike the rounding in ConvertToGridCoordinate.
    /// </summary>
    public IEnumerable<PathNode> ChangeRoute(IList<PathNode> nodes, System.Windows.Vector offset)
    {
      if (nodes == null || !nodes.Any())
      {
        return nodes;
      }
      var route = nodes.Select(pathNode => myGrid[pathNode.X + (int)(offset.X / 10), pathNode.Y + (int)(offset.Y / 10)]).ToList();
      // Any shifted cell with cost 0 or less, such as one inside a provider's box, rejects the
      // whole move.
      if (route.Any(node => !node.IsWalkable()))
      {
        throw new MeldaRoException("Route not valid");
      }
      return route;
    }

    /// <summary>
    /// Reroutes around a U shape given by four corner points. The cells along its four sides are
    /// walked, and cells not on the route become candidates. The route is then cut between the
    /// lowest and highest route indexes touched, and the candidates are spliced in.
    /// </summary>
    public IEnumerable<PathNode> ChangeRoute(List<PathNode> nodes, System.Windows.Point leftStartPoint, System.Windows.Point leftEndPoint, System.Windows.Point rightEndPoint, System.Windows.Point rightStartPoint)
    {
      var startIndex = nodes.Count - 1;
      var endIndex = 0;

      var newNodes = new List<PathNode>();

      // Walks from start up to but excluding end along one axis at fixed j. startIndex tracks the
      // lowest touched route index and endIndex the highest.
      Action<int, int, int, bool> moveNodesBetween =
        (start, end, j, isXAxis) =>
        {
          var direction = start < end ? 1 : -1;
          for (var i = start; i != end; i += direction)
          {
            var node = myGrid[isXAxis ? i : j, isXAxis ? j : i];
            var index = nodes.FindIndex(n => n.EqualsPosition(node));
            if (-1 == index)
            {
              newNodes.Add(node);
            }
            else if (index < startIndex)
            {
              startIndex = index;
            }
            else if (index > endIndex)
            {
              endIndex = index;
            }
          }
        };

      var points = new Point[4];
      points[0] = ConvertToGridPoint(leftStartPoint);
      points[1] = ConvertToGridPoint(leftEndPoint);
      points[2] = ConvertToGridPoint(rightEndPoint);
      points[3] = ConvertToGridPoint(rightStartPoint);
      // Vertical-first shape: points 0 and 1 share a column, 1 and 2 a row, 2 and 3 a column, and
      // the fourth call closes the loop back to point 0. If neither shape matches, no cells are
      // walked.
      if (points[0].X == points[1].X && points[2].X == points[3].X && points[1].Y == points[2].Y && points[0].Y != points[1].Y)
      {
        moveNodesBetween(points[0].Y, points[1].Y, points[0].X, false);
        moveNodesBetween(points[1].X, points[2].X, points[1].Y, true);
        moveNodesBetween(points[2].Y, points[3].Y, points[2].X, false);
        moveNodesBetween(points[3].X, points[0].X, points[3].Y, true);
      }
      else if (points[0].Y == points[1].Y && points[2].Y == points[3].Y && points[1].X == points[2].X && points[0].X != points[1].X)
      {
        // Horizontal-first shape: the same four sides with the axes swapped.
        moveNodesBetween(points[0].X, points[1].X, points[0].Y, true);
        moveNodesBetween(points[1].Y, points[2].Y, points[1].X, false);
        moveNodesBetween(points[2].X, points[3].X, points[2].Y, true);
        moveNodesBetween(points[3].Y, points[0].Y, points[3].X, false);
      }

      List<PathNode> result;
      // When no route cell was touched, startIndex stays Count - 1 and endIndex 0, so a route of
      // two or more nodes comes back unchanged.
      if (startIndex <= endIndex)
      {
        result = nodes.GetRange(0, startIndex + 1);
        var lastNode = result.Last();
        foreach (var newNode in newNodes)
        {
          // Only candidates adjacent to the last kept node are taken, in walk order, so the
          // inserted part stays a chain of neighbouring cells.
          if (newNode.GetDistance(lastNode) == 1)
          {
            lastNode = newNode;
            result.Add(newNode);
          }
        }
        // Both cut nodes are kept, nodes[startIndex] in the prefix and nodes[endIndex] here.
        result.AddRange(nodes.GetRange(endIndex, nodes.Count - endIndex));
      }
      else
      {
        result = nodes;
      }

      return result;
    }

    /// <summary>
    /// Resets only the costs; taken counts and the records in myConnections and myPortProviders are
    /// left unchanged.
    /// </summary>
    public void ClearRouting()
    {
      for (var x = 0; x <= myWidth; x++)
      {
        for (var y = 0; y <= myHeight; y++)
        {
          myGrid[x, y].Cost = 2;
        }
      }
    }

    /// <summary>
    /// Rounds to the nearest cell, e.g. (104, 56) maps to node 10, 6.
    /// </summary>
    public PathNode ConvertToRoutingNode(System.Windows.Point point)
    {
      var gridPoint = ConvertToGridPoint(point);
      return myGrid[gridPoint.X, gridPoint.Y];
    }

    /// <summary>
    /// Expands a polyline into consecutive cells. Each axis-aligned segment adds its cells
    /// excluding its end, and the last point is added once. E.g. grid points (0,0), (3,0), (3,2)
    /// give (0,0), (1,0), (2,0), (3,0), (3,1), (3,2). A segment that is neither horizontal nor
    /// vertical adds no cells.
    /// </summary>
    public IEnumerable<PathNode> CreateRouteFromPoints(IEnumerable<System.Windows.Point> points)
    {
      var gridPoints = points.Select(ConvertToGridPoint).ToList();
      var nodes = new List<PathNode>();

      if (gridPoints.Any())
      {
        var lastPoint = gridPoints[0];

        foreach (var point in gridPoints.Skip(1))
        {
          if (lastPoint.X.Equals(point.X))
          {
            var direction = lastPoint.Y < point.Y ? 1 : -1;
            for (var i = lastPoint.Y; i != point.Y; i += direction)
            {
              nodes.Add(myGrid[lastPoint.X, i]);
            }
          }
          if (lastPoint.Y.Equals(point.Y))
          {
            var direction = lastPoint.X < point.X ? 1 : -1;
            for (var i = lastPoint.X; i != point.X; i += direction)
            {
              nodes.Add(myGrid[i, lastPoint.Y]);
            }
          }
          lastPoint = point;
        }
        nodes.Add(myGrid[lastPoint.X, lastPoint.Y]);
      }

      return nodes;
    }

    /// <summary>
    /// Matches by node instance, since PathNode does not override equality and the stored sets hold
    /// grid nodes.
    /// </summary>
    public IEnumerable<IGuiConnection> GetConnectionsForNode(PathNode node)
    {
      return myConnections.Where(connection => connection.Value.Contains(node)).Select(connection => connection.Key).Distinct();
    }

    /// <summary>
    /// Finds the straight segment of a route under a pixel point and how far it may move. The
    /// point's cell or one of its eight neighbours must lie on the route, otherwise null is
    /// returned.
    /// </summary>
    public EndPoints GetEndPoints(List<PathNode> nodes, System.Windows.Point point)
    {
      var gridPoint = ConvertToGridPoint(point);
      var endIndex = nodes.Count - 1;

      var selectedNode = myGrid[gridPoint.X, gridPoint.Y];
      if (!nodes.Contains(selectedNode))
      {
        selectedNode = GetNeighborNodes(selectedNode).FirstOrDefault(nodes.Contains);
        if (selectedNode == null)
        {
          return null;
        }
      }
      var index = nodes.FindIndex(selectedNode.EqualsPosition);
      // Orientation comes from the previous node, or from the next one when the match is the
      // route's first node.
      var isVertical = index == 0 ? selectedNode.X == nodes[1].X : selectedNode.X == nodes[index - 1].X;
      var leftIndex = GetIndexOfNextChangeOfDirection(nodes, isVertical, true, index);
      var rightIndex = GetIndexOfNextChangeOfDirection(nodes, isVertical, false, index);
      var leftNode = nodes[leftIndex];
      var rightNode = nodes[rightIndex];

      // A segment of a single node has no extent, so no end points are returned.
      if (leftNode == rightNode)
      {
        return null;
      }

      var result = new EndPoints { Direction = isVertical ? Direction.Vertical : Direction.Horizontal, StartNode = leftNode, EndNode = rightNode };

      // true scans the route before the segment (0..leftIndex) and false the part after it. Each
      // gives the smallest perpendicular distance to a node lying strictly within the segment's
      // span, or the grid size if none does. E.g. a vertical segment at X 10 from Y 2 to 8 and an
      // earlier node at (13, 5) give StartDelta 3.
      foreach (var dir in new[] { true, false })
      {
        var minDelta = isVertical ? myWidth : myHeight;
        var start = dir ? 0 : rightIndex;
        var end = dir ? leftIndex : endIndex;
        for (var i = start; i <= end; i++)
        {
          var node = nodes[i];
          if ((isVertical && (leftNode.Y < node.Y && node.Y < rightNode.Y || leftNode.Y > node.Y && node.Y > rightNode.Y))
              || (!isVertical && (leftNode.X < node.X && node.X < rightNode.X || leftNode.X > node.X && node.X > rightNode.X)))
          {
            var delta = isVertical ? Math.Abs(leftNode.X - node.X) : Math.Abs(leftNode.Y - node.Y);
            minDelta = Math.Min(minDelta, delta);
          }
        }
        if (dir)
        {
          result.StartDelta = minDelta;
        }
        else
        {
          result.EndDelta = minDelta;
        }
      }

      return result;
    }

    /// <summary>
    /// Claims each route cell on the grid node with the same coordinates: cost plus 42 and one more
    /// taken mark. A first node that is already taken is skipped, so an occupied start cell is not
    /// claimed again. An empty route records nothing.
    /// </summary>
    private void AddRoute(IGuiConnection connection)
    {
      if (connection.Route.Any())
      {
        var route = new List<PathNode>(connection.Route);
        if (connection.Route[0].IsTaken())
        {
          route.RemoveAt(0);
        }
        var nodesSet = new HashSet<PathNode>();
        var neighbors = new HashSet<PathNode>();
        foreach (var pathNode in route)
        {
          var node = myGrid[pathNode.X, pathNode.Y];
          node.Cost += 42;
          node.WasTaken();
          nodesSet.Add(node);

          GetNeighborNodes(pathNode).ForEach(neighbor => neighbors.Add(neighbor));
        }
        neighbors.Intersect(nodesSet).ToList().ForEach(node => neighbors.Remove(node));
        // Replaces any previous entry for this connection.
        myConnections[connection] = nodesSet;
      }
    }

    private void ConnectionOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      if (propertyChangedEventArgs.PropertyName == "Route")
      {
        var connection = (IGuiConnection)sender;

        // Release must come first: it subtracts the old claims using the stored set, which
        // AddRoute overwrites, and it clears marks that AddRoute's first-node check would
        // otherwise see.
        ReleaseRoute(connection);
        AddRoute(connection);
      }
    }

    /// <summary>
    /// Rounds pixels to the nearest 10-pixel cell: 14 gives 1, 15 gives 2, 1600 gives 160.
    /// </summary>
    private int ConvertToGridCoordinate(double value)
    {
      return (int)((value + 5) / 10);
    }

    private Point ConvertToGridPoint(System.Windows.Point point)
    {
      return new Point(ConvertToGridCoordinate(point.X), ConvertToGridCoordinate(point.Y));
    }

    /// <summary>
    /// Narrowed by one cell on each side horizontally; e.g. position (100, 50) and size (80, 40)
    /// give Left 11, Top 5, Width 6, Height 4, so Right 17 and Bottom 9.
    /// </summary>
    private Rectangle GetBoundingBox(IPortProvider portProvider)
    {
      return new Rectangle(
        ConvertToGridCoordinate(portProvider.Position.X) + 1, ConvertToGridCoordinate(portProvider.Position.Y),
        ConvertToGridCoordinate(portProvider.Size.Width) - 2, ConvertToGridCoordinate(portProvider.Size.Height));
    }

    /// <summary>
    /// Returns the last index, going backwards or forwards from start, that still shares start's X
    /// (vertical) or Y. E.g. for (5,0), (5,1), (5,2), (6,2) with start 1, vertical, going left
    /// gives 0 and going right gives 2.
    /// </summary>
    private int GetIndexOfNextChangeOfDirection(List<PathNode> nodes, bool vertical, bool goLeft, int start)
    {
      var index = start;
      while (index >= 0 && index < nodes.Count &&
             ((vertical && nodes[index].X == nodes[start].X) || (!vertical && nodes[index].Y == nodes[start].Y)))
      {
        index += goLeft ? -1 : 1;
      }
      return index + (goLeft ? 1 : -1);
    }

    /// <summary>
    /// Up to eight surrounding cells including diagonals, fewer at the grid edge.
    /// </summary>
    private IEnumerable<PathNode> GetNeighborNodes(PathNode node)
    {
      var result = new List<PathNode>();
      for (var xOffset = -1; xOffset <= 1; xOffset++)
      {
        for (var yOffset = -1; yOffset <= 1; yOffset++)
        {
          var x = node.X + xOffset;
          var y = node.Y + yOffset;
          if ((xOffset != 0 || yOffset != 0) && x <= myWidth && x >= 0 && y <= myHeight && y >= 0)
          {
            result.Add(myGrid[x, y]);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Does nothing for an unknown provider or an unchanged box. Otherwise the recorded costs are
    /// undone before reapplying, because reapplying overwrites the record.
    /// </summary>
    private void MovePortProvider(IPortProvider portProvider)
    {
      if (!myPortProviders.ContainsKey(portProvider) || GetBoundingBox(portProvider).Equals(myPortProviders[portProvider].BoundingBox))
      {
        return;
      }

      SetNodesToOriginalContent(portProvider);
      SetNodesForPortProvider(portProvider);
    }

    private void PortProviderOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Events are ignored until the current project is initialized.
      if (Project.CurrentProject.IsInitialized)
      {
        var portProvider = (IPortProvider)sender;
        if (e.PropertyName == "Position" || e.PropertyName == "Size")
        {
          MovePortProvider(portProvider);
        }
        if ((e.PropertyName == "IsDragged"))
        {
          // While dragged, the provider's area is released. On drop it is reapplied only if its
          // cost list is empty, which keeps it from being added twice.
          if (portProvider.IsDragged)
          {
            SetNodesToOriginalContent(portProvider);
          }
          else
          {
            if (!myPortProviders[portProvider].NodeCosts.Any())
            {
              SetNodesForPortProvider(portProvider);
            }
          }
        }
      }
    }

    /// <summary>
    /// Undoes exactly what AddRoute did for the stored cells; a connection without a record is
    /// ignored.
    /// </summary>
    private void ReleaseRoute(IGuiConnection connection)
    {
      if (myConnections.ContainsKey(connection))
      {
        foreach (var pathNode in myConnections[connection])
        {
          pathNode.Cost -= 42;
          pathNode.WasReleased();
        }
        myConnections.Remove(connection);
      }
    }

    /// <summary>
    /// Marks a provider's area. Cells inside the box get -1024, unwalkable even with a route's 42
    /// on them. Up to three cells left and right get 4 minus the distance (3, 2, 1). The rows above
    /// and below get 1, which also wins at the corners.
    /// </summary>
    private void SetNodesForPortProvider(IPortProvider portProvider)
    {
      var boundingBox = GetBoundingBox(portProvider);
      var nodeCosts = new List<NodeCost>();
      var guiConnectionsToRecalculate = new HashSet<IConnection>();
      for (var x = Math.Max(boundingBox.Left - 3, 0); x <= Math.Min(boundingBox.Right + 3, myWidth); x++)
      {
        for (var y = Math.Max(boundingBox.Top - 1, 0); y <= Math.Min(boundingBox.Bottom + 1, myHeight); y++)
        {
          var nodeCost = -1024;
          var xDiff = Math.Max(boundingBox.Left - x, x - boundingBox.Right);
          if (xDiff > 0)
          {
            nodeCost = 3 - xDiff + 1;
          }
          var yDiff = Math.Max(boundingBox.Top - y, y - boundingBox.Bottom);
          if (yDiff > 0)
          {
            nodeCost = 1 - yDiff + 1;
          }
          else
          {
            // A cell within the box's rows, inside or in the side margin, that a route occupies
            // queues that route's IConnections for rerouting. Connections that are being dragged,
            // or whose end providers are, are left out.
            if (myGrid[x, y].IsTaken())
            {
              foreach (var connection in myConnections)
              {
                if (connection.Value.Contains(myGrid[x, y]))
                {
                  foreach (var guiConnection in connection.Key.Connections)
                  {
                    if (!guiConnection.IsDragged && !guiConnection.Sink.PortProvider.IsDragged && !guiConnection.Source.PortProvider.IsDragged)
                    { 
                      guiConnectionsToRecalculate.Add(guiConnection);
                    }
                  }
                }
              }
            }
          }
          myGrid[x, y].Cost += nodeCost;
          nodeCosts.Add(new NodeCost { Node = myGrid[x, y], Cost = nodeCost });
        }
      }
      // The per-cell record lets SetNodesToOriginalContent undo exactly these amounts later.
      myPortProviders[portProvider] = new NodeBoundingBox { NodeCosts = nodeCosts, BoundingBox = boundingBox };

      LogicPage.CalculateRoutingFor(guiConnectionsToRecalculate);
    }

    /// <summary>
    /// Subtracts each recorded cost and empties the list. An empty list marks the area as not
    /// applied, so a second call changes nothing.
    /// </summary>
    private void SetNodesToOriginalContent(IConfigurationItemPortProvider portProvider)
    {
      foreach (var nodeCost in myPortProviders[portProvider].NodeCosts)
      {
        nodeCost.Node.Cost -= nodeCost.Cost;
      }
      myPortProviders[portProvider].NodeCosts.Clear();
    }

    #region Nested Types

    /// <summary>
    /// The box last applied, compared by MovePortProvider, together with the per-cell costs added
    /// for it.
    /// </summary>
    private sealed class NodeBoundingBox
    {
      public Rectangle BoundingBox { get; set; }
      public IList<NodeCost> NodeCosts { get; set; }
    }

    private sealed class NodeCost
    {
      public int Cost { get; set; }
      public PathNode Node { get; set; }
    }

    #endregion
  }
}
