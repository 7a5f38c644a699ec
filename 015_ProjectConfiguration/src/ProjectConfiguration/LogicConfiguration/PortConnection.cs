using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.LogicConfiguration.RoutingAlgorithm;
using MeldaRo.ProjectConfiguration.Undo;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.Tools.Undo;
using NLog;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    /// <summary>
    /// Connects two <see cref="Port"/>s.
    /// </summary>
    [ConfigurationTag("Connection")]
    [UserControlView("MeldaRo.Gui.UserControls.ConnectionCustomControl, Gui")]
    public sealed class PortConnection : ConfigurationItemBase, IConnection
    {
        #region Fields

        private Rect myBoundingBox;

        private InputPort mySink;
        private OutputPort mySource;

        private readonly Vector myPosition = new Vector(1600, 1200);
        private List<PortSubConnection> mySubConnections = new List<PortSubConnection>();

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PortConnection"/> class.
        /// </summary>
        public PortConnection()
        {
            Points = new List<PortSubConnection.Shape>();
            IsTagNameEditable = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PortConnection"/> class.
        /// </summary>
        /// <param name="source">
        /// The <see cref="Port"/> that will provide the data.
        /// </param>
        /// <param name="sink">
        /// The <see cref="Port"/> that receives the data.
        /// </param>
        public PortConnection(OutputPort source, InputPort sink)
            : this()
        {
            TreeIcon = "FBlockConnection";
            ElementType = "Connection";
            Sink = sink;
            Source = source;

            UpdateName();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Bounding box of the connection for selection
        /// </summary>
        public Rect BoundingBox
        {
            get { return myBoundingBox; }
        }

        /// <summary>
        ///     Gets the crossover point.
        /// </summary>
        [UsedImplicitly]
        public Point CrossoverPoint
        {
            get { return new Point(); }
        }
  
        /// <summary>
        /// All information that are displayed in the Gui and all relevant information
        /// of this element as <see cref="XElement"/>
        /// </summary>
        public override XElement GuiConfiguration
        {
            get
            {
                XElement result = base.GuiConfiguration;
                var paths = new XElement("Paths");

                var connections = mySubConnections.ToList();
                PortSubConnection subConnection =
                    connections.FirstOrDefault(c => c.IsEndConnection && c.Points[0].Point.AboutEquals((Point)Source.Position - Position));
                while (subConnection != null)
                {
                    paths.Add(new XElement("Id", subConnection.Id));
                    connections.Remove(subConnection);

                    subConnection =
                        connections.FirstOrDefault(c => subConnection.Points.Last().Point.AboutEquals(c.Points[0].Point));
                }

                result.Add(paths);

                return result;
            }

            set
            {
                base.GuiConfiguration = value;

                XElement paths = value.Element("Paths");
                if (paths != null)
                {
                    foreach (XElement id in paths.Elements())
                    {
                        var connection =
                            (PortSubConnection) IdRegistry.GetRegisteredItem(id.Value);

                        mySubConnections.Add(connection);
                    }
                }

                foreach (PortSubConnection subConnection in mySubConnections)
                {
                    if (Route == null || !Route.Any())
                    {
                        Route = subConnection.Route.ToList();
                    }
                    else if (subConnection.Route.Any())
                    {
                        Route.AddRange(subConnection.Route.GetRange(1, subConnection.Route.Count - 1));
                    }
                }

                foreach (PortSubConnection subConnection in mySubConnections)
                {
                    subConnection.AddConnection(this);
                }

                UpdateName();

                Add(LogicPage);
            }
        }

        /// <summary>
        /// Shows if the <see cref="PortConnection"/> is active.
        /// </summary>
        /// <value>
        /// <c>true</c> if the <see cref="PortConnection"/> is active; otherwise, <c>false</c>.
        /// </value>
        [UsedImplicitly]
        public bool IsActive { get; set; }

        /// <summary>
        /// A crossover has no meaning for connections
        /// </summary>
        [UsedImplicitly]
        public bool IsCrossover
        {
            get { return false; }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is being dragged.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is being dragged; otherwise, <c>false</c>.
        /// </value>
        public bool IsDragged { get; set; }

        /// <summary>
        ///     Gets or sets the <see cref="LogicPage"/> that this connection is on.
        /// </summary>
        [SerializationType]
        public LogicPage LogicPage
        {
            get;
            private set;
        }

        /// <summary>
        ///     Gets all points.
        /// </summary>
        /// <value>
        ///     All points.
        /// </value>
        [UsedImplicitly]
        public IList<PortSubConnection.Shape> Points { get; private set; }

        /// <summary>
        ///     Gets or sets the <see cref="Port"/> position.
        /// </summary>
        /// <value>
        ///     The <see cref="Port"/> position.
        /// </value>
        public Vector Position
        {
            get { return myPosition; }
            set { }
        }

        /// <summary>
        /// Z-Index.
        /// </summary>
        public int ZIndex
        {
            get { return 3; }
        }

        /// <summary>
        ///     Gets the route.
        /// </summary> 
        public List<PathNode> Route { get; private set; }

        /// <summary>
        ///     Gets or sets the sink.
        /// </summary>
        /// <value>
        ///     The sink.
        /// </value>
        [SerializationType]
        public InputPort Sink
        {
            get
            {
                return mySink;
            }

            private set
            {
                mySink = value;
                mySink.PortProvider.AddPropertyChangedHandler("Name", UpdateName);
            }
        }

        /// <summary>
        /// Gets the sink port.
        /// </summary>
        /// <value>
        /// The sink port.
        /// </value>
        public IConfigurationItemInputPort SinkPort
        {
            get { return mySink; }
        }

        /// <summary>
        /// Detailed information about this element. (Shown in the Gui at PropertyWindow)
        /// </summary>
        [DisplayType(DisplayTypes.Link, ResourceName = "Connection")]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Information, 0)]
        public ObservableCollection<IConfigurationItem> SinkSource
        {
            get
            {
                var result = new ObservableCollection<IConfigurationItem>
                                 {
                                     Sink.PortProvider,
                                     Source.PortProvider
                                 };

                return result;
            }
        }

        /// <summary>
        ///     Gets or sets the source
        /// </summary>
        /// <value>
        ///     The source.
        /// </value>
        [SerializationType]
        public OutputPort Source
        {
            get
            {
                return mySource;
            }

            private set
            {
                mySource = value;
                mySource.PortProvider.AddPropertyChangedHandler("Name", UpdateName);
            }
        }

        /// <summary>
        /// Gets the source port.
        /// </summary>
        /// <value>
        /// The source port.
        /// </value>
        public IConfigurationItemOutputPort SourcePort
        {
            get { return mySource; }
        }

        /// <summary>
        /// Gets the connection part of this connection.
        /// </summary>
        /// <value>
        /// The connection part of this connection.
        /// </value>
        public IEnumerable<IGuiConnection> SubConnections
        {
            get { return mySubConnections; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Attaches all event handlers and registrates the PortConnection in all 
        /// logic elements.
        /// </summary>
        /// <param name="logicPage">
        /// The logic Page.
        /// </param>
        public void Add(LogicPage logicPage)
        {
            LogicPage = logicPage;

            var undoItem = new CompileableUndoItem(RemoveUndo, AddUndo, compiler: LogicPage.Compiler);

            UndoManager.Current.AddItem(undoItem);
        }

        /// <summary>
        /// Calculates the bounding box of all path parts
        /// </summary>
        public void CalculateBoundingBox()
        {
            myBoundingBox = mySubConnections.Aggregate(Rect.Empty,
                    (current, connection) => Rect.Union(current, connection.BoundingBox));
        }

        /// <summary>
        /// Recalculates the connection route.
        /// </summary>
        public void CalculateRouting()
        {
            if (UndoManager.Current.IsUndoExecuting || LogicPage == null)
            {
                return;
            }

            using (UndoManager.Current.CreateDisposableCollection())
            {
                IEnumerable<PathNode> nodes = LogicPage.Routing.CalculateRouting(this) ?? new List<PathNode>();

                var data = new EventArgs<List<PathNode>>(Route);
                var route = new EventArgs<List<PathNode>>(nodes.ToList());

                var undoItem = new UndoItem(ChangeRouteUndo, ChangeRouteUndo, this, this, data, route);

                UndoManager.Current.AddItem(undoItem);

                CreateSubConnections();
            }
        }

        /// <summary>
        /// Updates the drag calculation.
        /// </summary>
        /// <param name="dropPosition">The mouse position while the drag</param>
        /// <param name="data">The <see cref="PortConnection.PortConnectionData"/> to use.</param>
        /// <returns>
        /// If the placement is valid.
        /// </returns>
        public bool DragOver(Point dropPosition, PortConnectionData data)
        {
            bool isValid = false;
            Points.Clear();

            // Vertical Drop Position
            if (Direction.Vertical == data.DragDirection)
            {
                double dropX = dropPosition.X - Position.X;

                Points.Add(new PortSubConnection.Line(data.TopLeftPoint));
                Points.Add(new PortSubConnection.Line(new Point(dropX, data.TopLeftPoint.Y)));
                Points.Add(new PortSubConnection.Line(new Point(dropX, data.BottomRightPoint.Y)));
                Points.Add(new PortSubConnection.Line(data.BottomRightPoint));

                isValid = data.TopLeftPoint.X - data.TopLeftDelta <= dropX
                            && dropX <= data.TopLeftPoint.X + data.BottomRightDelta;
            }

            // Horizontal Drop Position
            if (Direction.Horizontal == data.DragDirection)
            {
                double dropY = dropPosition.Y - Position.Y;

                Points.Add(new PortSubConnection.Line(data.TopLeftPoint));
                Points.Add(new PortSubConnection.Line(new Point(data.TopLeftPoint.X, dropY)));
                Points.Add(new PortSubConnection.Line(new Point(data.BottomRightPoint.X, dropY)));
                Points.Add(new PortSubConnection.Line(data.BottomRightPoint));

                isValid = data.TopLeftPoint.Y - data.TopLeftDelta <= dropY
                            && dropY <= data.TopLeftPoint.Y + data.BottomRightDelta;
            }

            isValid = isValid &&
                      !LogicPage.IsItemIntersected(new Rect(Points[0].Point + Position, Points[1].Point + Position)) &&
                      !LogicPage.IsItemIntersected(new Rect(Points[1].Point + Position, Points[2].Point + Position)) &&
                      !LogicPage.IsItemIntersected(new Rect(Points[2].Point + Position, Points[3].Point + Position));
            
            OnPropertyChangedNotDirty("Points");

            return isValid;
        }

        /// <summary>
        /// Drop this <see cref="PortConnection"/>
        /// </summary>
        /// <param name="data">The <see cref="PortConnection.PortConnectionData"/></param>
        public void Drop(PortConnectionData data)
        {
            var data2 = new EventArgs<List<PathNode>>(Route);
            var route = new EventArgs<List<PathNode>>(LogicPage.Routing
                .ChangeRoute(
                            Route, 
                            data.TopLeftPoint + Position, 
                            Points[1].Point + Position, 
                            Points[2].Point + Position, 
                            data.BottomRightPoint + Position).ToList());

            var undoItem = new UndoItem(ChangeRouteUndo, ChangeRouteUndo, this, this, data2, route);

            UndoManager.Current.AddItem(undoItem);

            CreateSubConnections();

            Dropped();
        }

        /// <summary>
        /// Removes the graphically generated points.
        /// </summary>
        public void Dropped()
        {
            Points.Clear();
            OnPropertyChangedNotDirty("Points");
        }

        /// <inheritdoc/>
        internal override string GetName()
        {
            var name = base.GetName();
            if (Source != null && Sink != null)
            {
                name = string.Format(
                    "{0}[{1}] → {2}[{3}]",
                    Source.Name,
                    Source.PortProvider.Name,
                    Sink.Name,
                    Sink.PortProvider.Name);
            }

            return name;
        }

        /// <summary>
        /// Release the connection from the whole logic page.
        /// </summary>
        public void Remove()
        {
            MergeConnections();

            var undoItem = new CompileableUndoItem(AddUndo, RemoveUndo, compiler: LogicPage.Compiler);

            UndoManager.Current.AddItem(undoItem);
        }

        /// <summary>
        /// Merges all respective connection parts to one if the routes can be merget safely.
        /// </summary>
        /// <param name="releasedConnections">The connections that are not to include.</param>
        internal void MergeConnections(IEnumerable<IConnection> releasedConnections = null)
        {
            if (releasedConnections == null)
            {
                releasedConnections = new IConnection[] { this };
            }

            foreach (PortSubConnection subConnection in mySubConnections)
            {
                if (subConnection.Connections.Count == 1 && !subConnection.IsEndConnection)
                {
                    int idx = mySubConnections.IndexOf(subConnection);
                    PortSubConnection otherSubConnection = mySubConnections[idx - 1];

                    if (!otherSubConnection.IsEndConnection)
                    {
                        List<PortConnection> connectionsToMerge =
                            otherSubConnection.Connections
                                .Where(connection => !releasedConnections.Contains(connection))
                                .Cast<PortConnection>()
                                .ToList();

                        PortSubConnection newSubConnection = null;
                        var index = 0;
                        foreach (PortConnection connection in connectionsToMerge)
                        {
                            index = connection.mySubConnections.IndexOf(otherSubConnection);
                            if (newSubConnection == null)
                            {
                                if (connection.mySubConnections.Count > index + 1)
                                {
                                    PortSubConnection temp = connection.mySubConnections[index + 1];
                                    if (!temp.IsEndConnection)
                                    {
                                        newSubConnection = temp;
                                    }
                                }
                            }
                            else if (newSubConnection != connection.mySubConnections[index + 1])
                            {
                                newSubConnection = null;
                                break;
                            }
                        }

                        if (newSubConnection != null)
                        {
                            var indexMap = new Dictionary<PortConnection, int>();
                            foreach (PortConnection connection in connectionsToMerge)
                            {
                                indexMap.Add(connection, connection.mySubConnections.IndexOf(otherSubConnection));
                                connection.RemoveSubConnection(otherSubConnection);
                                connection.RemoveSubConnection(newSubConnection);
                            }

                            var route = otherSubConnection.Route.GetRange(0, otherSubConnection.Route.Count - 1);
                            route.AddRange(newSubConnection.Route);

                            var mergedSubConnection = new PortSubConnection(LogicPage, route);

                            foreach (PortConnection connection in connectionsToMerge)
                            {
                                connection.AddSubConnection(mergedSubConnection, indexMap[connection]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the routing points by the specified amount.
        /// </summary>
        /// <param name="offset">The offset to move by.</param>
        internal void MoveRouting(Vector offset)
        {
            IEnumerable<PathNode> newRouting = LogicPage.Routing.ChangeRoute(Route, offset);

            var data = new EventArgs<List<PathNode>>(Route);
            var route = new EventArgs<List<PathNode>>(newRouting.ToList());

            var undoItem = new UndoItem(ChangeRouteUndo, ChangeRouteUndo, this, this, data, route);

            UndoManager.Current.AddItem(undoItem);
        }

        /// <summary>
        /// Release the route of this connection.
        /// </summary>
        internal void ReleaseRoute()
        {
            if (mySubConnections.Any() && Project.CurrentProject.IsInitialized)
            {
                var listElement = new EventArgs<List<PortSubConnection>>(mySubConnections.ToList());

                var undoItem = new UndoItem(
                    AddConnectionsUndo,
                    ReleaseConnectionsUndo,
                    this,
                    this,
                    listElement);

                UndoManager.Current.AddItem(undoItem);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Undo Method to create a new PortConnection.
        /// </summary>
        /// <param name="sender">The <see cref="PortConnection"/>.</param>
        /// <param name="args">The parameter.</param>
        private void AddConnectionsUndo(object sender, EventArgs args)
        {
            Logger.Info("Add Connections of {0}", Name);

            var subConnections = (List<PortSubConnection>)((EventArgs<List<PortSubConnection>>)args).Parameter;
            mySubConnections = subConnections.ToList();

            foreach (PortSubConnection subConnection in mySubConnections)
            {
                subConnection.AddConnection(this);
            }
        }

        /// <summary>
        /// Adds a <see cref="PortSubConnection"/> to this connection and notifies the undo register.
        /// </summary>
        /// <param name="subConnection">The <see cref="PortSubConnection"/> to add.</param>
        /// <param name="index">If zero or larger then insert <see cref="subConnection"/> at the specified index.</param>
        private void AddSubConnection(PortSubConnection subConnection, int index = -1)
        {
            var element1 = new EventArgs<PortSubConnection>(subConnection);
            var element2 = new SubConnectionWithIndex(subConnection, index);
            var undoItem = new UndoItem(
                                        RemoveSubConnectionUndo, 
                                        AddSubConnectionUndo,
                                        undoEventArgs: element1,
                                        redoEventArgs: element2);
            UndoManager.Current.AddItem(undoItem);
        }

        /// <summary>
        /// Undo method to allow adding a <see cref="PortSubConnection"/> to this connection.
        /// </summary>
        /// <param name="sender">The <see cref="PortConnection"/> that receives the <see cref="PortSubConnection"/>.</param>
        /// <param name="args">The <see cref="SubConnectionWithIndex"/> to add.</param>
        private void AddSubConnectionUndo(object sender, EventArgs args)
        {
            var subConnectionEventArgs = (SubConnectionWithIndex)args;
            PortSubConnection newSubConnection = subConnectionEventArgs.SubConnection;
            int index = subConnectionEventArgs.Index;

            Logger.Info("Add SubConnection {0} to {1}", newSubConnection.Name, Name);

            newSubConnection.AddConnection(this);
            if (index < 0 || index >= mySubConnections.Count)
            {
                mySubConnections.Add(newSubConnection);
            }
            else
            {
                mySubConnections.Insert(index, newSubConnection);
            }
        }

        /// <summary>
        /// Undo Method to create a new PortConnection.
        /// </summary>
        /// <param name="sender">The <see cref="PortConnection"/>.</param>
        /// <param name="args">The parameter.</param>
        private void AddUndo(object sender, EventArgs args)
        {
            Logger.Info("Add {0}", Name);

            RegisterConnectionToPorts();

            LogicPage.Connections.Add(this);
            LogicPage.ConfigurationItemsLogic.Add(this);

            if (mySubConnections.All(subConnection => subConnection.LogicPage == LogicPage) && mySubConnections.Any())
            {
                foreach (PortSubConnection subConnection in mySubConnections)
                {
                    Logger.Info("Add SubConnection {0}", subConnection.Name);
                    if (!subConnection.Connections.Contains(this))
                    {
                        subConnection.AddConnection(this);
                    }
                }
            }

            Project project = Project.CurrentProject;
            project.IsProjectDirty = true;
            project.ResetVerifiedToken();
        }

        /// <summary>
        /// Logic to perform when the routing of a <see cref="PortConnection"/> changes.
        /// </summary>
        /// <param name="sender">The <see cref="PortSubConnection"/>.</param>
        /// <param name="args">The new routing.</param>
        private void ChangeRouteUndo(object sender, EventArgs args)
        {
            Route = ((EventArgs<List<PathNode>>)args).Parameter;
            Project.CurrentProject.IsProjectDirty = true;
        }

        /// <summary>
        /// Creates all <see cref="PortSubConnection"/>.
        /// </summary>
        private void CreateSubConnections()
        {
            if (Route != null)
            {
                PortSubConnection sourceSubConnection = null;

                // get an already existing connection
                IConnection otherConnection =
                    Source.Connections.FirstOrDefault(connection => connection != this);
                if (otherConnection != null)
                {
                    sourceSubConnection =
                        otherConnection.SubConnections.OfType<PortSubConnection>()
                            .FirstOrDefault(
                                c =>
                                c.IsEndConnection &&
                                c.Points[0].Point.AboutEquals((Point)(Source.Position - Position)));
                }

                // if no source sub connection was found create a new one
                if (sourceSubConnection == null)
                {
                    LogicPage = LogicPage; 
		            sourceSubConnection = new PortSubConnection(
                        LogicPage,
                        new PortSubConnection.Line((Point)(Source.Position - Position)),
                        new PortSubConnection.Line((Point)(Source.Position - Position + new Vector(5, 0))));
                }

                AddSubConnection(sourceSubConnection, -1);

                var subConnections = new List<PortSubConnection>();

                var connections = Source.Connections.OfType<PortConnection>().Where(c => c != this && c.Route != null);
                foreach (PortConnection connection in connections)
                {
                    connection.mySubConnections.ForEach(subConnections.Add);
                }

                for (int i = 0; i < Route.Count - 1;)
                {
                    PortSubConnection subConnection = null;
                    var routeIntermediateIndex = -1;

                    foreach (PortSubConnection connection in subConnections)
                    {
                        int index = connection.Route.FindIndex(node => Route[i].EqualsPosition(node));

                        if (connection.Route.FindIndex(node => Route[i + 1].EqualsPosition(node)) != -1
                            && index != -1)
                        {
                            routeIntermediateIndex = index;
                            subConnection = connection;

                            break;
                        }
                    }

                    if (subConnection == null)
                    {
                        var newSubConnection =
                            new PortSubConnection(LogicPage, Route.GetRange(i, Route.Count - i));
                        AddSubConnection(newSubConnection);

                        i = Route.Count;
                    }
                    else
                    {
                        int j;
                        for (j = i; j < Route.Count && routeIntermediateIndex < subConnection.Route.Count; j++, routeIntermediateIndex++)
                        {
                            if (!subConnection.Route[routeIntermediateIndex].EqualsPosition(Route[j]))
                            {
                                break;
                            }
                        }

                        if (routeIntermediateIndex == subConnection.Route.Count)
                        {
                            i = j == Route.Count ? j : j - 1;
                            AddSubConnection(subConnection);
                        }
                        else
                        {
                            var indexMap = new Dictionary<PortConnection, int>();
                            var subConnections2 = subConnection.Connections.ToList();
                            foreach (PortConnection connection in subConnections2)
                            {
                                indexMap.Add(connection, connection.mySubConnections.IndexOf(subConnection));
                                connection.RemoveSubConnection(subConnection);
                            }

                            var newSubConnection1 =
                                new PortSubConnection(LogicPage, Route.GetRange(i, j - i));
                            AddSubConnection(newSubConnection1);
                            var newSubConnection2 =
                                new PortSubConnection(LogicPage, Route.GetRange(j - 1, Route.Count - j + 1));
                            AddSubConnection(newSubConnection2);

                            var newSubConnection3 =
                                new PortSubConnection(LogicPage,
                                                      subConnection.Route.GetRange(routeIntermediateIndex - 1,
                                                                                   subConnection.Route.Count -
                                                                                   routeIntermediateIndex + 1));

                            foreach (PortConnection connection in subConnections2)
                            {
                                var index = indexMap[connection];
                                connection.AddSubConnection(newSubConnection1, index);
                                connection.AddSubConnection(newSubConnection3, index + 1);
                            }

                            i = Route.Count;
                        }
                    }
                }
            }

            PortSubConnection sinkSubConnection = new PortSubConnection(LogicPage,
                     new PortSubConnection.Line((Point)Sink.Position - Position - new Vector(5, 0)), new PortSubConnection.Line((Point)Sink.Position - Position));
            AddSubConnection(sinkSubConnection, -1);
        }

        /// <summary>
        /// React on property changed of the source sink.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="propertyChangedEventArgs">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        [SuppressMessage(
            "StyleCop.CSharp.LayoutRules",
            "SA1500:BracesForMultiLineStatementsMustNotShareLine",
            Justification = "Reviewed. Suppression is OK here.")]
        [SuppressMessage(
            "StyleCop.CSharp.LayoutRules",
            "SA1502:ElementMustNotBeOnSingleLine",
            Justification = "Reviewed. Suppression is OK here.")]
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (Project.CurrentProject.IsInitialized && "IsActive" == propertyChangedEventArgs.PropertyName)
                mySubConnections.ForEach(c => { c.IsActive = Sink.IsActive; });
        }

        /// <summary>
        /// Registers the PortConnection in all logic elements.
        /// </summary>
        private void RegisterConnectionToPorts()
        {
            if (!mySink.Connections.Contains(this) && !mySource.Connections.Contains(this))
            {
                mySink.AddConnection(this);
                mySource.AddConnection(this);

                Sink.PropertyChanged += OnPropertyChanged;
                Source.PropertyChanged += OnPropertyChanged;
            }
        }

        /// <summary>
        /// Release undo method.
        /// </summary>
        /// <param name="sender">The <see cref="PortConnection"/>.</param>
        /// <param name="args">The parameter.</param>
        private void ReleaseConnectionsUndo(object sender, EventArgs args)
        {
            Logger.Info("Release Connections of {0}", Name);

            foreach (PortSubConnection subConnection in mySubConnections)
            {
                subConnection.RemoveConnection(this);
            }

            mySubConnections.Clear();
        }

        /// <summary>
        /// Reverts the undo add method.
        /// </summary>
        /// <param name="subConnection">The subConnection.</param>
        private void RemoveSubConnection(PortSubConnection subConnection)
        {
            var element1 = new SubConnectionWithIndex(subConnection, mySubConnections.IndexOf(subConnection));
            var element2 = new EventArgs<PortSubConnection>(subConnection);
            var undoItem = new UndoItem(
                                        AddSubConnectionUndo,
                                        RemoveSubConnectionUndo,
                                        redoEventArgs: element2, 
                                        undoEventArgs: element1);

            UndoManager.Current.AddItem(undoItem);
        }

        /// <summary>
        /// Undo revert method to allow the removal of a <see cref="PortSubConnection"/> from this connection.
        /// </summary>
        /// <param name="sender">The <see cref="PortConnection"/>.</param>
        /// <param name="args">The <see cref="PortSubConnection"/> to remove.</param>
        private void RemoveSubConnectionUndo(object sender, EventArgs args)
        {
            var subConnection = ((EventArgs<PortSubConnection>)args).Parameter;
            
            Logger.Info("Remove SubConnection {0} from {1}", subConnection.Name, Name);

            subConnection.RemoveConnection(this);
            mySubConnections.Remove(subConnection);
        }

        /// <summary>
        /// Undo revert method.
        /// </summary>
        /// <param name="sender">The <see cref="PortConnection"/>.</param>
        /// <param name="args">The parameter.</param>
        private void RemoveUndo(object sender, EventArgs args)
        {
            Logger.Info("Remove {0}", Name);

            mySink.RemoveConnection(this);
            mySource.RemoveConnection(this);

            Sink.PropertyChanged -= OnPropertyChanged;
            Source.PropertyChanged -= OnPropertyChanged;

            LogicPage.Connections.Remove(this);
            LogicPage.ConfigurationItemsLogic.Remove(this);

            foreach (PortSubConnection subConnection in mySubConnections)
            {
                subConnection.RemoveConnection(this);
            }

            LogicPage.SelectedItems.Remove(this);

            Project project = Project.CurrentProject;
            project.IsProjectDirty = true;
            project.ResetVerifiedToken();
        }

        #endregion

        [SuppressMessage(
            "StyleCop.CSharp.DocumentationRules",
            "SA1649:FileHeaderFileNameDocumentationMustMatchTypeName",
            Justification = "Reviewed. Suppression is OK here.")]
        public class PortConnectionData
        {
            #region Properties

            /// <summary>
            ///     Gets or sets the bottom right delta.
            /// </summary>
            /// <value>
            ///     The bottom right delta.
            /// </value>
            public int BottomRightDelta { get; set; }

            /// <summary>
            ///     Gets or sets the bottom right point.
            /// </summary>
            /// <value>
            ///     The bottom right point.
            /// </value>
            public Point BottomRightPoint { get; set; }

            /// <summary>
            ///     Gets or sets the connection.
            /// </summary>
            /// <value>
            ///     The connection.
            /// </value>
            public PortConnection Connection { get; set; }

            /// <summary>
            ///     Gets or sets the drag direction the most recent drop position.
            /// </summary>
            /// <value>
            ///     The drag direction.
            /// </value>
            public Direction DragDirection { get; set; }

            /// <summary>
            ///     Gets or sets the top left delta.
            /// </summary>
            /// <value>
            ///     The top left delta.
            /// </value>
            public int TopLeftDelta { get; set; }

            /// <summary>
            ///     Gets or sets the top left point.
            /// </summary>
            /// <value>
            ///     The top left point.
            /// </value>
            public Point TopLeftPoint { get; set; }

            #endregion
        }

        [SuppressMessage(
            "StyleCop.CSharp.DocumentationRules",
            "SA1649:FileHeaderFileNameDocumentationMustMatchTypeName",
            Justification = "Reviewed. Suppression is OK here.")]
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1710:IdentifiersShouldHaveCorrectSuffix",
            Justification = "Invalid warning because of wrong base class.")]
        private class SubConnectionWithIndex : EventArgs
        {
            #region Constructors

            public SubConnectionWithIndex(PortSubConnection subConnection, int index)
            {
                SubConnection = subConnection;
                Index = index;
            }

            #endregion

            #region Properties

            /// <summary>
            ///     Gets the index.
            /// </summary>
            internal int Index { get; private set; }

            /// <summary>
            ///     Gets the <see cref="PortSubConnection" />.
            /// </summary>
            internal PortSubConnection SubConnection { get; private set; }

            #endregion
        }
    }
}
