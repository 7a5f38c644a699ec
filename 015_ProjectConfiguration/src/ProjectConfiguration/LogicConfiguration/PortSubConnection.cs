namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Globalization;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Xml.Linq;

  using NLog;

  using MeldaRo.Gui.Interfaces.DragDrop;
  using MeldaRo.ObjectRepository.Interfaces;
  using MeldaRo.ProjectConfiguration.Interfaces;
  using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
  using MeldaRo.ProjectConfiguration.Interfaces.Logic;
  using MeldaRo.ProjectConfiguration.LogicConfiguration.RoutingAlgorithm;
  using MeldaRo.Tools;
  using MeldaRo.Tools.Safe;
  using MeldaRo.Tools.Safe.Serialization;
  using MeldaRo.Tools.Undo;

  /// <summary>
  /// Represents the connection between two port interfaces.
  /// </summary>
  [ConfigurationTag("Path")]
  [UserControlView("MeldaRo.Gui.UserControls.ConnectionCustomControl, Gui")]
  public class PortSubConnection : ConfigurationItemBase, IGuiConnection
  {
    #region Static Fields

    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    #endregion

    #region Fields

    private const int ArcRadius = 4;

    private readonly List<IConnection> myConnections;

    private readonly List<JumpOverConnection> myCrossedConnections = new List<JumpOverConnection>();
    
    private readonly List<JumpOverConnection> myJumpedOverConnections = new List<JumpOverConnection>();
    
    private readonly Vector myPosition = new Vector(1600, 1200);

    private Rect myBoundingBox;

    private bool myIsActive;

    private bool myIsCrossover;

    private List<PathNode> myRoute = new List<PathNode>();

    #endregion


    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="PortSubConnection" /> class.
    /// </summary>
    public PortSubConnection()
    {
      myConnections = new List<IConnection>();

      this.Points = new List<Shape>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PortSubConnection"/> class.
    /// </summary>
    /// <param name="logicPage">The logic page.</param>
    /// <param name="route">The route.</param>
    public PortSubConnection(LogicPage logicPage, List<PathNode> route) : this()
    {
      this.LogicPage = logicPage;
      this.ElementType = "Connection";
      Logger.Info("Created {0}", this.Name);

      // create connection route and calculate path
      this.Route = route;

      this.CalculatePath();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PortSubConnection"/> class.
    /// </summary>
    /// <param name="logicPage">The logic page.</param>
    /// <param name="start">The start.</param>
    /// <param name="end">The end.</param>
    public PortSubConnection(LogicPage logicPage, Shape start, Shape end) : this()
    {
      this.LogicPage = logicPage;
      this.ElementType = "Connection";
      Logger.Info("Created {0}", this.Name);

      this.Points.Add(start);
      this.Points.Add(end);
      this.IsEndConnection = true;

      this.CalculatePath();
    }

    #endregion


    #region Public Properties

    /// <summary>
    /// Gets the bounding box of all the connections several parts.
    /// </summary>
    /// <value>
    /// The bounding box.
    /// </value>
    public Rect BoundingBox
    {
      get
      {
        return this.myBoundingBox;
      }

      private set
      {
        if (this.BoundingBox.Equals(value))
        {
          return;
        }

        this.myBoundingBox = value;

        foreach (var connection in this.myConnections)
        {
          ((PortConnection)connection).CalculateBoundingBox();
        }
      }
    }

    /// <summary>
    /// Gets the logic connections that are connected with this connection.
    /// </summary>
    /// <value>
    /// The connections.
    /// </value>
    public ReadOnlyCollection<IConnection> Connections
    {
      get
      {
        return this.myConnections.AsReadOnly();
      }
    }

    /// <summary>
    /// Gets the crossover point.
    /// </summary>
    /// <value>
    /// The crossover point.
    /// </value>
    public Point CrossoverPoint
    {
      get
      {
        return this.Points.Last().Point;
      }
    }

    public override XElement GuiConfiguration
    {
      get
      {
        var guiConfiguration = base.GuiConfiguration;

        var points = new XElement("Points");

        foreach (var point in this.Points)
        {
          points.Add(new XElement(point.GetType().Name, (point.Point + this.Position).ToString(CultureInfo.InvariantCulture)));
        }

        guiConfiguration.Add(points);

        return guiConfiguration;
      }

      set
      {
        base.GuiConfiguration = value;

        this.LogicPage = Project.CurrentProject.CurrentStation.CurrentLogicPage;

        foreach (var element in value.Elements("Points").Elements())
        {
          Shape curPoint;

          switch (element.Name.LocalName)
          {
            case "Line":
              curPoint = new Line(Point.Parse(element.Value) - this.Position);
              break;
            case "Arc":
              curPoint = new Arc(Point.Parse(element.Value) - this.Position);
              break;
            default:
              throw new MeldaRoException("Shape not supported");
          }

          this.Points.Add(curPoint);
        }

        this.OnPropertyChangedNotDirty("Points");

        if (!this.IsEndConnection)
        {
          var points = this.Points.Select(point => point.Point + this.Position);

          this.myRoute = this.LogicPage.Routing.CreateRouteFromPoints(points).ToList();

          this.OnPropertyChangedNotDirty("Route");
        }

        this.CalculateBoundingBox();
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is active.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
    /// </value>
    public bool IsActive
    {
      get
      {
        return this.myIsActive;
      }

      set
      {
        if (value.Equals(this.myIsActive))
        {
          return;
        }

        this.myIsActive = value;

        this.OnPropertyChangedNotDirty("IsActive");
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is a crossover.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is crossover; otherwise, <c>false</c>.
    /// </value>
    public bool IsCrossover
    {
      get
      {
        return this.myIsCrossover;
      }

      private set
      {
        if (value.Equals(this.myIsCrossover))
        {
          return;
        }

        this.myIsCrossover = value;

        this.OnPropertyChangedNotDirty("IsCrossover");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is dragged.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is dragged; otherwise, <c>false</c>.
    /// </value>
    public bool IsDragged { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance is an connectcion that has an <see cref="Shape"/> at the end.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is connectcion that has an shape at the end; otherwise, <c>false</c>.
    /// </value>
    [SerializationType]
    public bool IsEndConnection { get; protected set; }

    /// <summary>
    /// Gets the logic page.
    /// </summary>
    /// <value>
    /// The logic page.
    /// </value>
    public LogicPage LogicPage { get; private set; }

    /// <summary>
    /// Gets the shapes that make up the path of this connection.
    /// </summary>
    public IList<Shape> Points { get; private set; }

    /// <summary>
    /// Gets the position.
    /// </summary>
    /// <value>
    /// The position.
    /// </value>
    public Vector Position
    {
      get
      {
        return this.myPosition;
      }

      set
      {
      }
    }

    /// <summary>
    /// Gets the Z index.
    /// </summary>
    /// <value>
    /// The Z index.
    /// </value>
    public int ZIndex
    {
      get
      {
        return 3;
      }
    }

    public List<PathNode> Route
    {
      get
      {
        return myRoute;
      }
      private set
      {
        if(value == null)
        {
          myRoute = new List<PathNode>();
          return;
        }

        myRoute = value;
        this.OnPropertyChanged("Route");
      }
    }

    #endregion


    #region Methods

    /// <summary>
    /// Adds a <see cref="PortConnection"/>.
    /// </summary>
    /// <param name="connection">The connection to add.</param>
    public void AddConnection(PortConnection connection)
    {
      if (!this.LogicPage.ConfigurationItemsLogic.Contains(this))
      {
        this.LogicPage.ConfigurationItemsLogic.Add(this);
        this.AddJumpOvers();

        Logger.Info("Added to ConfigurationItemsLogic");
      }

      myConnections.Add(connection);

      connection.CalculateBoundingBox();
      this.CalculateCrossover();

      Logger.Info("Added {0} ({1})", connection.Name, myConnections.Count);
    }


    /// <summary>
    /// Creates the jump overs.
    /// </summary>
    public void CreateJumpOvers()
    {
      Shape lastShape = null;

      foreach (Shape shape in this.Points)
      {
        if (shape is Arc && lastShape != null)
        {
          var arc = (Arc)shape;

          Point center = (Point)(((Vector)lastShape.Point + (Vector)arc.Point) / 2);

          var arcNodeOnGrind = this.LogicPage.Routing.ConvertToRoutingNode(center + this.Position);

          var connectionsOnArcNode = this.LogicPage.Routing.GetConnectionsForNode(arcNodeOnGrind).OfType<PortSubConnection>().Where(c => c != this).ToList();

          var jumpOverConnection = new JumpOverConnection
          {
            JumpedOverConnections = connectionsOnArcNode,
            Connection = this,
            Arc = arc,
            LastShape = lastShape
          };

          this.myJumpedOverConnections.Add(jumpOverConnection);

          foreach (var crossedJump in jumpOverConnection.JumpedOverConnections)
          {
            crossedJump.myCrossedConnections.Add(jumpOverConnection);
          }

          // adjust only if the radius differs
          if (!(arc.Point - center).Length.AboutEquals(ArcRadius, 0.1))
          {
            this.ChangeShapeToArcRadius(arc, center);

            this.ChangeShapeToArcRadius(lastShape, center);
          }
        }

        lastShape = shape;
      }
    }

    /// <summary>
    /// Dropped inside another drag source
    /// </summary>
    /// <param name="dragInfo">The drag information.</param>
    public void Dropped(IDragInfo dragInfo)
    {
      var data = dragInfo.Data as IList<PortConnection.PortConnectionData>;
      if (data != null)
      {
        foreach (var portConnectionData in data)
        {
          portConnectionData.Connection.Dropped();
        }
      }
    }

    /// <summary>
    /// Moves the specified offset.
    /// </summary>
    /// <param name="offset">The offset.</param>
    public void Move(Vector offset)
    {
      var newRoute = this.LogicPage.Routing.ChangeRoute(this.Route, offset).ToList();

      UndoManager.Current.AddItem(
         new UndoItem(
            this.MoveUndo,
            this.MoveUndo,
            this,
            this,
            new MoveEventArgs(-offset, this.Route),
            new MoveEventArgs(offset, newRoute)), 
         true);
    }

    /// <summary>
    /// Removes the <see cref="PortConnection"/>.
    /// </summary>
    /// <param name="connection">The connection to remove.</param>
    public void RemoveConnection(PortConnection connection)
    {
      connection.CalculateBoundingBox();

      myConnections.Remove(connection);

      this.CalculateCrossover();

      if (myConnections.Count == 0)
      {
        this.Remove();
      }

      Logger.Info("Removed {0} ({1})", connection.Name, myConnections.Count);
    }

    /// <summary>
    /// Starts the drag.
    /// </summary>
    /// <param name="dragInfo">The drag information.</param>
    public void StartDrag(IDragInfo dragInfo)
    {
      var connectionDatas = new List<PortConnection.PortConnectionData>();

      foreach (PortConnection connection in this.myConnections)
      {
        var cursorPosition = dragInfo.DragStartPosition;

        var endPoints = this.LogicPage.Routing.GetEndPoints(connection.Route, cursorPosition + this.Position);

        if (endPoints != null)
        {
          connectionDatas.Add(
            new PortConnection.PortConnectionData
              {
                Connection = connection,
                BottomRightDelta = endPoints.EndDelta * 10,
                BottomRightPoint = new Point(endPoints.EndNode.X * 10 - this.Position.X, endPoints.EndNode.Y * 10 - this.Position.Y),
                TopLeftDelta = endPoints.StartDelta * 10,
                TopLeftPoint =
                  new Point(endPoints.StartNode.X * 10 - this.Position.X, endPoints.StartNode.Y * 10 - this.Position.Y), 
                DragDirection = endPoints.Direction
              });
        }
      }

      if (connectionDatas.Any())
      {
        dragInfo.Data = connectionDatas;
        dragInfo.Effects = DragDropEffects.Move;
      }
    }


    /// <summary>
    /// Removes this instance.
    /// </summary>
    internal void Remove()
    {
      this.LogicPage.ConfigurationItemsLogic.Remove(this);

      foreach (var connection in this.myJumpedOverConnections)
      {
        foreach (var jumpedOverConnection in connection.JumpedOverConnections)
        {
          jumpedOverConnection.myCrossedConnections.Remove(connection);
        }
      }

      foreach (var connection in this.myCrossedConnections.ToList())
      {
        connection.JumpedOverConnections.Remove(this);
        if (!connection.JumpedOverConnections.Any())
        {
          connection.Connection.Points.Remove(connection.Arc);
          connection.Connection.OnPropertyChangedNotDirty("Points");
        }
      }

      Logger.Info("Removed from ConfigurationItemsLogic");
    }

    /// <summary>
    /// Adds the jump overs.
    /// </summary>
    private void AddJumpOvers()
    {
      foreach (var connection in this.myJumpedOverConnections)
      {
        foreach (var jumpedOverConnection in connection.JumpedOverConnections)
        {
          jumpedOverConnection.myCrossedConnections.Add(connection);
        }
      }

      foreach (var connection in this.myCrossedConnections.ToList())
      {
        if (!connection.JumpedOverConnections.Any())
        {
          var index = connection.Connection.Points.IndexOf(connection.LastShape);

          connection.Connection.Points.Insert(index + 1, connection.Arc);
          connection.Connection.OnPropertyChangedNotDirty("Points");
        }

        connection.JumpedOverConnections.Add(this);
      }
    }

    /// <summary>
    /// Calculates the bounding box.
    /// </summary>
    private void CalculateBoundingBox()
    {
      // only calcuate for lines
      var lines = this.Points.OfType<Line>().Select(line => line.Point).ToList();

      BoundingBox = new Rect(
        new Point(lines.Min(p => p.X), lines.Min(p => p.Y)) + this.Position,
        new Point(lines.Max(p => p.X), lines.Max(p => p.Y)) + this.Position);
    }

    /// <summary>
    /// Calculates the crossover.
    /// </summary>
    private void CalculateCrossover()
    {
      if (this.IsEndConnection)
      {
        this.IsCrossover = false;

        IConnection firstConnection =
          this.Connections.FirstOrDefault(
            connection => connection.Route != null && connection.Route.Count > 1);

        if (firstConnection != null)
        {
          var otherConnections = this.Connections.Where(connection => connection != firstConnection);

          foreach (var connection in otherConnections)
          {
            if (connection.Route != null && connection.Route.Count > 1)
            {
              if ((object)connection.Route[1] != (object)firstConnection.Route[1])
              {
                this.IsCrossover = true;

                return;
              }
            }
            else
            {
              this.IsCrossover = true;

              return;
            }
          }
        }
      }
      else
      {
        this.IsCrossover = this.myConnections.Count > 1;
      }
    }

    /// <summary>
    /// Calculates the path.
    /// </summary>
    private void CalculatePath()
    {
      if (this.myRoute.Any())
      {
        this.Points.Clear();

        JumpOverConnection jumpOverConnection = null;

        PathNode former = this.myRoute.First();

        Point formerPoint = new Point();
        var point = new Point(this.myRoute.First().X * 10 - this.Position.X, this.myRoute.First().Y * 10 - this.Position.Y);

        foreach (var node in this.myRoute.Skip(1))
        {
          var nextPoint = new Point(node.X * 10 - this.Position.X, node.Y * 10 - this.Position.Y);

          if (former.IsTaken())
          {
            var connectionsFormer = this.GetConnectionsThatAreCrossedBy(former);
            var connectionsCurrent = this.GetConnectionsThatAreCrossedBy(node);
            if (!connectionsFormer.Intersect(connectionsCurrent).Any())
            {
              jumpOverConnection = new JumpOverConnection { JumpedOverConnections = connectionsFormer };
            }
          }

          // change shape in the middle of the path
          if (!formerPoint.X.AboutEquals(nextPoint.X, 0.1) && !formerPoint.Y.AboutEquals(nextPoint.Y, 0.1))
          {
            this.Points.Add(new Line(point));
            jumpOverConnection = null;
          }
          else if (jumpOverConnection != null)
          {
            var formerLine = new Line(point + ((formerPoint - point) / 10 * 4));
            var arc = new Arc(point + ((nextPoint - point) / 10 * 4));
            this.Points.Add(formerLine);
            this.Points.Add(arc);
            jumpOverConnection.Connection = this;
            jumpOverConnection.Arc = arc;
            jumpOverConnection.LastShape = formerLine;

            this.myJumpedOverConnections.Add(jumpOverConnection);

            foreach (var jumpedOverConnection in jumpOverConnection.JumpedOverConnections)
            {
              jumpedOverConnection.myCrossedConnections.Add(jumpOverConnection);
            }

            jumpOverConnection = null;
          }

          formerPoint = point;
          point = nextPoint;
          former = node;
        }

        // render the last segment.
        this.Points.Add(new Line(point));

        this.OnPropertyChanged("Points");
      }

      this.CalculateBoundingBox();
    }

    private void ChangeShapeToArcRadius(Shape shape, Point center)
    {
      var diff = shape.Point - center;
      
      diff.Normalize();

      shape.Point = center + (diff * ArcRadius);
    }
      
    private IList<PortSubConnection> GetConnectionsThatAreCrossedBy(PathNode node)
    {
      return
        this.LogicPage.Routing.GetConnectionsForNode(node)
          .OfType<PortSubConnection>()
          .Where(c => c != this)
          .ToList();
    }

    private void MoveUndo(object sender, EventArgs args)
    {
      var moveEventargs = (MoveEventArgs)args;

      this.Route = moveEventargs.Route;

      foreach (var point in this.Points)
      {
        point.Point += moveEventargs.Offset;
      }

      this.CalculateBoundingBox();

      this.OnPropertyChangedNotDirty("Points");
      this.OnPropertyChangedNotDirty("CrossoverPoint");
    }

    #endregion


    /// <summary>
    /// The shape class.
    /// </summary>
    public class Shape
    {
      #region Constructors and Destructors

      /// <summary>
      /// Initializes a new instance of the <see cref="Shape"/> class.
      /// </summary>
      /// <param name="point">The point.</param>
      protected Shape(Point point)
      {
        this.Point = point;
      }

      #endregion


      #region Public Properties

      /// <summary>
      /// Gets or sets the point.
      /// </summary>
      public Point Point { get; set; }

      #endregion
    }


    public sealed class Arc : Shape
    {
      public Arc(Point point)
        : base(point)
      {
      }
    }

    private class JumpOverConnection
    {
      #region Public Properties

      public Arc Arc { get; set; }

      public PortSubConnection Connection { get; set; }

      public IList<PortSubConnection> JumpedOverConnections { get; set; }

      public Shape LastShape { get; set; }

      #endregion
    }


    public sealed class Line : Shape
    {
      public Line(Point point)
        : base(point)
      {
      }
    }

    private sealed class MoveEventArgs : EventArgs
    {
      #region Constructors and Destructors

      /// <summary>
      /// Initializes a new instance of the <see cref="MoveEventArgs"/> class.
      /// </summary>
      /// <param name="offset">The offset.</param>
      /// <param name="route">The route.</param>
      public MoveEventArgs(Vector offset, List<PathNode> route)
      {
        this.Offset = offset;
        this.Route = route;
      }

      #endregion

      #region Properties

      internal Vector Offset { get; private set; }

      internal List<PathNode> Route { get; private set; }

      #endregion
    }
  }
}
