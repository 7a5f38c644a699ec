/*
 * Holds one page of a station's logic diagram: its port providers, connections, routed paths and
 * notes, along with their positions, saving and loading, and the page's own add and remove
 * lifecycle. Nearly every change goes through UndoManager.Current as a pair of handlers, where the
 * redo side does the work and the undo side reverses it. Related edits are wrapped in a disposable
 * collection so they undo as one step. Moving, aligning and resizing items end by either shifting
 * or fully re-routing the affected connections through CalculateConnections and
 * CalculateRoutingFor. Loading from XML temporarily makes this page the station's current page
 * while the items are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.LogicConfiguration.RoutingAlgorithm;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Undo;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.Tools.Undo;
using NLog;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
	[UserControlView("MeldaRo.Gui.LogicalViews.LogicEditorUserControl, Gui")]
	[ConfigurationTag("LogicPage")]
	public class LogicPage : LogicEditorViewModel, IZoomableView
	{
		public enum MoveDirection
		{
			Up,
			Down,
			Left,
			Right
		}

		/// <summary>
		/// Orders items so that the one farthest along the move direction comes first, which lets
		/// the leading items be placed before the ones behind them. Up sorts by ascending Y, Down
		/// by descending Y, Left by ascending X and Right by descending X. A null on either side
		/// compares as equal.
		/// </summary>
		private class DirectionSorter : IComparer<ILogicItemWithSize>
		{
			private readonly MoveDirection myDirection;

			public DirectionSorter(MoveDirection direction)
			{
				myDirection = direction;
			}

			public int Compare(ILogicItemWithSize item1, ILogicItemWithSize item2)
			{
				if (item1 != null && item2 != null)
				{
					switch (myDirection)
					{
						case MoveDirection.Up:
							return ((IConfigurationItemLogic)item1).Position.Y.CompareTo(((IConfigurationItemLogic)item2).Position.Y);
						case MoveDirection.Down:
							return ((IConfigurationItemLogic)item2).Position.Y.CompareTo(((IConfigurationItemLogic)item1).Position.Y);
						case MoveDirection.Left:
							return ((IConfigurationItemLogic)item1).Position.X.CompareTo(((IConfigurationItemLogic)item2).Position.X);
						case MoveDirection.Right:
							return ((IConfigurationItemLogic)item2).Position.X.CompareTo(((IConfigurationItemLogic)item1).Position.X);
					}
				}
				return 0;
			}
		}

		/// <summary>
		/// Event data that pairs a logic item with a vector position.
		/// </summary>
		public sealed class LogicItemWithPosition : EventArgs
		{
			public ILogicItemWithSize ConfigurationItem { get; }

			public Vector Position { get; }

			public LogicItemWithPosition(ILogicItemWithSize configItem, Vector position)
			{
				ConfigurationItem = configItem;
				Position = position;
			}
		}

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private bool myIsSelectedForBatchOperation;

		private bool myShowPage;

		private double myZoomFactor = 1.0;

		public LogicPageCommandHandler CommandHandler { get; }

		public virtual CompilerViewModel Compiler => Station.Compiler;

		[UsedImplicitly]
		public LogicPageDragDrop DragDrophandler { get; private set; }

		/// <summary>
		/// Empty when there are no errors; otherwise the error count followed by the localized
		/// suffix, for example "3 " plus Resource.ConfigurationLogicErrors.
		/// </summary>
		public string ErrorText
		{
			get
			{
				if (!HasError)
				{
					return string.Empty;
				}
				return LogicErrors.Count + " " + Resource.ConfigurationLogicErrors;
			}
		}

		public override XElement GuiConfiguration
		{
			get
			{
				// Extends the base element with the page's index in the station and four child
				// sections: PortProviders, Paths (every IGuiConnection item), Connections and
				// Notes. The setter reads them back in that order.
				XElement guiConfiguration = base.GuiConfiguration;
				guiConfiguration.Add(new XAttribute("Index", Station.LogicPages.IndexOf(this)));
				XElement portProviders = new XElement("PortProviders");
				foreach (IConfigurationItemPortProvider portProvider in PortProviders)
				{
					portProviders.Add(portProvider.GuiConfiguration);
				}
				guiConfiguration.Add(portProviders);
				XElement paths = new XElement("Paths");
				foreach (IGuiConnection item in ConfigurationItemsLogic.OfType<IGuiConnection>())
				{
					paths.Add(item.GuiConfiguration);
				}
				guiConfiguration.Add(paths);
				XElement connections = new XElement("Connections");
				foreach (IConnection connection in Connections)
				{
					connections.Add(connection.GuiConfiguration);
				}
				guiConfiguration.Add(connections);
				XElement notes = new XElement("Notes");
				foreach (Note note in ConfigurationItemsLogic.OfType<Note>())
				{
					notes.Add(note.GuiConfiguration);
				}
				guiConfiguration.Add(notes);
				return guiConfiguration;
			}
			set
			{
				// While loading, the station's current page points to this page, and the previous
				// value is restored at the end. Port providers are loaded before paths, and paths
				// before connections, so each later section finds what it refers to already
				// present.
				LogicPage currentLogicPage = Station.CurrentLogicPage;
				Station.CurrentLogicPage = this;
				base.GuiConfiguration = value;
				Logger.Info("Create Logic Page {0}", Name);
				foreach (XElement element in value.Element("PortProviders").Elements())
				{
					AddPortProvider((IConfigurationItemPortProvider)ProjectExtensionMethods.CreateConfigurationItemFromXml(element));
				}
				foreach (XElement element2 in value.Element("Paths").Elements())
				{
					ConfigurationItemsLogic.Add((IConfigurationItemLogic)ProjectExtensionMethods.CreateConfigurationItemFromXml(element2));
				}
				// Jump-overs are created only after every path has been loaded, because they
				// depend on all PortSubConnection items being on the page.
				foreach (PortSubConnection item in ConfigurationItemsLogic.OfType<PortSubConnection>())
				{
					item.CreateJumpOvers();
				}
				// Each connection element is turned into an item from its XML. The return value is
				// not kept here.
				foreach (XElement element3 in value.Element("Connections").Elements())
				{
					ProjectExtensionMethods.CreateConfigurationItemFromXml(element3);
				}
				// Notes is the only optional section. PortProviders, Paths and Connections must be
				// present, or Element(...) returns null and the following Elements() call throws.
				XElement notes = value.Element("Notes");
				if (notes != null)
				{
					foreach (XElement element4 in notes.Elements())
					{
						AddNote((Note)ProjectExtensionMethods.CreateConfigurationItemFromXml(element4));
					}
				}
				UpdateName();
				Station.CurrentLogicPage = currentLogicPage;
			}
		}

		public bool HasError
		{
			get
			{
				// A null list counts as no error, because the lifted comparison null > 0 is false.
				IList<StationLogic.LogicError> list = LogicErrors;
				return list?.Count > 0;
			}
		}

		public override bool HasUserDocumentation => true;

		[UsedImplicitly]
		public virtual IList<ITreeViewItem> Inputs => Station.HardwareInputs;

		public virtual bool IsBlueprint => false;

		public virtual bool IsGroup => false;

		public bool IsSelectedForBatchOperation
		{
			get
			{
				return myIsSelectedForBatchOperation;
			}
			set
			{
				myIsSelectedForBatchOperation = value;
				OnPropertyChangedNotDirty("IsSelectedForBatchOperation");
			}
		}

		public ObservableCollection<StationLogic.LogicError> LogicErrors { get; }

		/// <summary>
		/// A CustomFunctionBlock contributes its internal block count, and any other function block
		/// contributes its ConfigurationBlockCount cast to int. Port providers that are not
		/// function blocks add nothing.
		/// </summary>
		public int NumberOfFunctionBlocks
		{
			get
			{
				int count = 0;
				foreach (IConfigurationItemFunctionBlock item in PortProviders.OfType<IConfigurationItemFunctionBlock>())
				{
					if (item is CustomFunctionBlock)
					{
						count += ((CustomFunctionBlock)item).NumberOfInternalFunctionBlocks;
					}
					else
					{
						count += (int)item.ConfigurationBlockCount;
					}
				}
				return count;
			}
		}

		public OpenSpaceGenerator OnHoverHandler { get; }

		[UsedImplicitly]
		public virtual IList<ITreeViewItem> Outputs => Station.HardwareOutputs;

		[SerializationType]
		public int PageIndex { get; set; }

		public ICommand RemoveLogicPageCommand { get; }

		public Routing Routing { get; }

		public ICommand SelectLogicPageCommand { get; }

		public bool ShowPage
		{
			get
			{
				// A page flagged HidePageInExplorer always reports false, whatever value was set.
				return myShowPage && !HidePageInExplorer;
			}
			set
			{
				if (value != myShowPage)
				{
					myShowPage = value;
					OnPropertyChangedNotDirty("ShowPage");
				}
			}
		}

		public virtual bool HidePageInExplorer => false;

		public Station Station { get; }

		[UsedImplicitly]
		public ObservableCollection<InputLogic> UsedInputs { get; private set; }

		[UsedImplicitly]
		public ObservableCollection<OutputLogic> UsedOutputs { get; private set; }

		public double ZoomFactor
		{
			get
			{
				return myZoomFactor;
			}
			set
			{
				// Uses an exact double comparison, so change notification is raised for any
				// difference at all.
				if (!value.Equals(myZoomFactor))
				{
					myZoomFactor = value;
					OnPropertyChangedNotDirty("ZoomFactor");
				}
			}
		}

		/// <summary>
		/// The items argument maps each moved item to its position before the move. A connection
		/// whose sink and source both moved by the same vector, within 0.1, is shifted whole by
		/// that vector instead of being re-routed. For example, if both ends moved from X 100 to X
		/// 110, the route and its sub-connections shift by (10, 0). Every other connection in the
		/// group is re-routed.
		/// </summary>
		public static void CalculateConnections(Dictionary<ILogicItemWithSize, Vector> items)
		{
			GroupConnections groupConnections = new GroupConnections(items.Keys);
			var list = groupConnections.Internal.Select((IConnection connection) =>
			{
				ILogicItemWithSize sink = (ILogicItemWithSize)connection.Sink.PortProvider;
				// An end that is not in the dictionary gets MaxValue as its sink offset and
				// MinValue as its source offset. The two can never be about equal, so a connection
				// with an unmoved end is always re-routed.
				Vector sinkOffset = (items.ContainsKey(sink) ? (((IConfigurationItemLogic)sink).Position - items[sink]) : new Vector(double.MaxValue, double.MaxValue));
				ILogicItemWithSize source = (ILogicItemWithSize)connection.Source.PortProvider;
				Vector sourceOffset = (items.ContainsKey(source) ? (((IConfigurationItemLogic)source).Position - items[source]) : new Vector(double.MinValue, double.MinValue));
				return new { SinkOffset = sinkOffset, SourceOffset = sourceOffset, Connection = connection };
			})
				.Where(connection => connection.SinkOffset.AboutEquals(connection.SourceOffset, 0.1))
				.ToList();
			List<IConnection> connections = groupConnections.Connections.Except(list.Select(connection => connection.Connection)).ToList();
			HashSet<IGuiConnection> guiConnections = new HashSet<IGuiConnection>();
			foreach (var item in list)
			{
				Vector vector = item.SourceOffset;
				try
				{
					((PortConnection)item.Connection).MoveRouting(vector);
					// Sub-connections can be shared between connections. The hash set makes sure
					// each one is moved only once.
					foreach (IGuiConnection subConnection in item.Connection.SubConnections.Where((IGuiConnection guiConnection) => !guiConnections.Contains(guiConnection)))
					{
						guiConnections.Add(subConnection);
						subConnection.Move(vector);
					}
				}
				catch (Exception)
				{
					// If shifting fails, the connection falls back to a full re-route.
					connections.Add(item.Connection);
				}
			}
			CalculateRoutingFor(connections);
		}

		public static void CalculateRoutingFor(IEnumerable<IConnection> iconnections)
		{
			// Does nothing while an undo is running, so no new undo items are recorded during it.
			if (UndoManager.Current.IsUndoExecuting)
			{
				return;
			}
			// Every element must be a PortConnection, or the Cast throws when ToList enumerates
			// it.
			List<PortConnection> connections = iconnections.Cast<PortConnection>().ToList();
			using (UndoManager.Current.CreateDisposableCollection())
			{
				// Two passes are used. All connections are merged and release their routes first,
				// and only then is each route calculated, so no route is computed while another
				// connection still holds its old path.
				foreach (PortConnection item in connections)
				{
					item.MergeConnections(connections);
					item.ReleaseRoute();
				}
				foreach (PortConnection item2 in connections)
				{
					item2.CalculateRouting();
				}
			}
		}

		/// <summary>
		/// Turns the drop point into the item's top-left corner according to the drag adorner
		/// orientation. For example, with Center, a 100x40 item and a drop at (300,200), the corner
		/// is (250,180). With Left the point is the middle of the left edge, and with Right it is
		/// the middle of the right edge. Any other orientation leaves the point unchanged.
		/// </summary>
		public static Vector GetDropPosition(IDropInfo dropInfo, Size logicItemSize)
		{
			Vector vector = (Vector)dropInfo.DropPosition;
			switch (dropInfo.DragInfo.DragAdornerOrientation)
			{
				case AdornerOrientation.Center:
					vector -= new Vector(logicItemSize.Width / 2.0, logicItemSize.Height / 2.0);
					break;
				case AdornerOrientation.Left:
					vector -= new Vector(0.0, logicItemSize.Height / 2.0);
					break;
				case AdornerOrientation.Right:
					vector -= new Vector(logicItemSize.Width, logicItemSize.Height / 2.0);
					break;
			}
			return vector;
		}

		public static void SetPortProviderPosition(IConfigurationItemLogic item, Vector position)
		{
			// Moves smaller than 0.1 record nothing. Otherwise an undo item stores the old and new
			// positions, and SetPortProviderPositionUndo applies whichever one its event argument
			// carries.
			if (!item.Position.AboutEquals(position, 0.1))
			{
				UndoManager.Current.AddItem(SetPortProviderPositionUndo, SetPortProviderPositionUndo, item, item, item.Position, position);
			}
		}

		public LogicPage()
		{
			// The page is bound to the project's current station at construction time, so a
			// project with a current station must exist.
			Station = Project.CurrentProject.CurrentStation;
			OnHoverHandler = new OpenSpaceGenerator(this);
			CommandHandler = new LogicPageCommandHandler(this);
			DragDrophandler = new LogicPageDragDrop(this);
			UsedInputs = new ObservableCollection<InputLogic>();
			UsedOutputs = new ObservableCollection<OutputLogic>();
			LogicErrors = new ObservableCollection<StationLogic.LogicError>();
			// HasError and ErrorText are derived from LogicErrors, so any change to the collection
			// raises notifications for both.
			LogicErrors.CollectionChanged += delegate
			{
				OnPropertyChangedNotDirty("HasError");
				OnPropertyChangedNotDirty("ErrorText");
			};
			Routing = new Routing(this);
			ElementType = "LogicPage";
			BaseType = BaseType.LogicPage;
			TreeIcon = "LogicPageColored";
			OnHoverHandler.IsActive = UserConfiguration.Instance.UseOpenSpaceGenerator;
			ShowPage = true;
			// The remove command is enabled only when the current user may change logic and the
			// station's logic is editable.
			RemoveLogicPageCommand = new RelayCommand(delegate
			{
				Project.CurrentProject.CurrentStation.RemoveLogicPage(this);
			}, (object o) => Project.CurrentProject?.UserManagement?.CurrentUser?.ChangeLogic == true && Project.CurrentProject.CurrentStation?.Logic?.IsEditable == true);
			SelectLogicPageCommand = new RelayCommand(delegate
			{
				SelectAsCurrentConfigurationItem();
				Project.CurrentProject.CurrentStation.InvokeLogicPageChanged();
			});
		}

		public event Func<Point> ScrollViewOffset;

		public void AddConnection(IConfigurationItemPort sink, IConfigurationItemPort source)
		{
			// Making the connection records too (its tree icon): one step with its adding.
			using (UndoManager.Current.CreateDisposableCollection())
			{
				// Either argument order is accepted. PortConnection always receives the output
				// port first and the input port second. Any other pairing of port kinds throws
				// MeldaRoException.
				PortConnection portConnection;
				if (sink is IConfigurationItemInputPort && source is IConfigurationItemOutputPort)
				{
					portConnection = new PortConnection((OutputPort)source, (InputPort)sink);
				}
				else
				{
					if (!(source is IConfigurationItemInputPort) || !(sink is IConfigurationItemOutputPort))
					{
						throw new MeldaRoException("A Connection must be between an InputPort and an OutputPort");
					}
					portConnection = new PortConnection((OutputPort)sink, (InputPort)source);
				}
				portConnection.Add(this);
				CalculateRoutingFor(new IConnection[1]
				{
					portConnection
				});
			}
		}

		public void AddItem(IConfigurationItem item)
		{
			// A note is added through the undo-backed AddNote. Port providers are then handled
			// separately below.
			if (item is Note)
			{
				AddNote((Note)item);
			}
			if (item is IPortProvider portProvider)
			{
				try
				{
					// Requires a handler on ScrollViewOffset; with none, invoking the null
					// delegate throws. The item is placed at the first legal grid position
					// searched toward the bottom right of the visible area's offset. Errors are
					// shown to the user rather than propagated.
					Point scrollOffset = ScrollViewOffset();
					Vector position = GetLegalGridPositionForItem((Vector)scrollOffset, portProvider, LogicEditorViewModel.SearchMode.BottomRight);
					((IConfigurationItemLogic)portProvider).Position = position;
					AddPortProviderIfPortProviderCanBeAdded(portProvider);
				}
				catch (MeldaRoError meldaRoError)
				{
					meldaRoError.Show();
				}
			}
		}

		public virtual void AddLogicPage()
		{
			// The undo item pairs RemoveLogicPageUndo as its undo action with AddLogicPageUndo as
			// its redo action. The same pairing scheme is used for the note and port provider
			// methods below.
			UndoManager.Current.AddItem(new CompileableUndoItem(RemoveLogicPageUndo, AddLogicPageUndo, null, null, null, null, Compiler), redo: true);
		}

		public void AddNote(Note logicItem)
		{
			UndoManager.Current.AddItem(new UndoItem(RemoveNoteUndo, AddNoteUndo, logicItem, logicItem), redo: true);
		}

		public void AddPortProvider(IConfigurationItemPortProvider portProvider)
		{
			// A provider that is already on the page is ignored. A function block is added only if
			// the station can prepare a CPU for it; otherwise the method returns without adding
			// anything. Before it is added, it is switched to the station's CPU module.
			if (!PortProviders.Contains(portProvider))
			{
				if (portProvider is IFunctionBlock functionBlock)
				{
					if (!Project.CurrentProject.CurrentStation.PrepareCPU(functionBlock))
					{
						return;
					}
					functionBlock.ChangeCpuModule(Project.CurrentProject.CurrentStation.HardwareModules.CpuModule);
				}
				UndoManager.Current.AddItem(new CompileableUndoItem(RemovePortProviderUndo, AddPortProviderUndo, portProvider, portProvider, null, null, Compiler), redo: true);
			}
		}

		/// <summary>
		/// Checks whether the provider may be placed on this kind of page (group or not). If a
		/// MeldaRoError is returned it is shown instead of adding the provider.
		/// </summary>
		public void AddPortProviderIfPortProviderCanBeAdded(IPortProvider portProvider)
		{
			MeldaRoError meldaRoError = portProvider.CanAddToLogicPage(IsGroup, true);
			if (meldaRoError != null)
			{
				meldaRoError.Show();
			}
			else
			{
				AddPortProvider(portProvider);
			}
		}

		/// <summary>
		/// Aligns every selected item to the outermost edge in the given direction. For Down, items
		/// at Y 40 (height 60) and Y 100 (height 30) give an edge of 130, so the first moves to Y
		/// 70 and the second stays at Y 100. An empty selection does nothing.
		/// </summary>
		public void AlignSelectedItems(IEnumerable<ILogicItemWithSize> selectedItems, MoveDirection moveDirection)
		{
			List<ILogicItemWithSize> items = selectedItems.ToList();
			if (!items.Any())
			{
				return;
			}
			double edge;
			LogicEditorViewModel.SearchMode searchMode;
			switch (moveDirection)
			{
				case MoveDirection.Up:
					edge = items.Min((ILogicItemWithSize item) => ((IConfigurationItemLogic)item).Position.Y);
					searchMode = LogicEditorViewModel.SearchMode.Bottom;
					break;
				case MoveDirection.Down:
					edge = items.Max((ILogicItemWithSize item) => ((IConfigurationItemLogic)item).Position.Y + item.Size.Height);
					searchMode = LogicEditorViewModel.SearchMode.Top;
					break;
				case MoveDirection.Left:
					edge = items.Min((ILogicItemWithSize item) => ((IConfigurationItemLogic)item).Position.X);
					searchMode = LogicEditorViewModel.SearchMode.Right;
					break;
				case MoveDirection.Right:
					edge = items.Max((ILogicItemWithSize item) => ((IConfigurationItemLogic)item).Position.X + item.Size.Width);
					searchMode = LogicEditorViewModel.SearchMode.Left;
					break;
				default:
					throw new InvalidEnumArgumentException();
			}
			// The connections are collected before any item moves, so the whole group can be
			// re-routed at the end.
			GroupConnections groupConnections = new GroupConnections(items);
			items.Sort(new DirectionSorter(moveDirection));
			items.ForEach(delegate(ILogicItemWithSize portProvider)
			{
				((IDraggable)portProvider).IsDragged = true;
			});
			using (UndoManager.Current.CreateDisposableCollection())
			{
				foreach (ILogicItemWithSize item in items)
				{
					Vector position = ((IConfigurationItemLogic)item).Position;
					switch (moveDirection)
					{
						case MoveDirection.Up:
							position.Y = edge;
							break;
						case MoveDirection.Down:
							position.Y = edge - item.Size.Height;
							break;
						case MoveDirection.Left:
							position.X = edge;
							break;
						case MoveDirection.Right:
							position.X = edge - item.Size.Width;
							break;
					}
					// If the aligned spot overlaps something, a legal grid position is searched in
					// the mode paired with the direction. An item that still overlaps keeps its
					// old position.
					bool isIntersected = IsItemIntersected(item, position);
					if (isIntersected)
					{
						position = GetLegalGridPositionForItem(position, item, searchMode);
						isIntersected = IsItemIntersected(item, position);
					}
					if (!isIntersected)
					{
						SetPortProviderPosition(item, position);
					}
					((IDraggable)item).IsDragged = false;
				}
				CalculateRoutingFor(groupConnections.Connections);
			}
		}

		/// <summary>
		/// Runs a first compiler pass for each custom function block's group page. It then deletes
		/// any PortSubConnection that belongs to no connection.
		/// </summary>
		public void IsInitialized()
		{
			foreach (CustomFunctionBlock item in PortProviders.OfType<CustomFunctionBlock>())
			{
				item.GroupLogicPage.Compiler.OnCompilerChanged(isInitialRun: true);
			}
			// ToList takes a snapshot, because Remove changes ConfigurationItemsLogic while it is
			// being iterated.
			foreach (PortSubConnection subConnection in ConfigurationItemsLogic.OfType<PortSubConnection>().ToList())
			{
				if (subConnection.Connections.Count == 0)
				{
					subConnection.Remove();
					Logger.Warn("GuiConnection removed because it was not used in any Connection");
				}
			}
		}

		/// <summary>
		/// Moves the selection by the distance rounded with GetNextMultipleOfGridInterval. Returns
		/// true if at least one item moved. Each item either lands on its target, lands on an
		/// alternate legal spot when findAlternatePosition is set, or stays where it is.
		/// </summary>
		public bool MoveItemsOnLogicPage(IEnumerable<ILogicItemWithSize> selectedItems, MoveDirection moveDirection, int distance = 10, bool findAlternatePosition = true)
		{
			int nextMultipleOfGridInterval = LogicEditorViewModel.GetNextMultipleOfGridInterval(distance);
			List<ILogicItemWithSize> list = selectedItems.ToList();
			if (!list.Any())
			{
				return false;
			}
			list.Sort(new DirectionSorter(moveDirection));
			bool result = false;
			// The dictionary records the pre-move position of only the items that actually move.
			// CalculateConnections uses it to decide which connections can be shifted and which
			// must be re-routed.
			Dictionary<ILogicItemWithSize, Vector> dictionary = new Dictionary<ILogicItemWithSize, Vector>();
			GroupConnections groupConnections = new GroupConnections(list);
			groupConnections.Connections.ForEach(delegate(IConnection connection)
			{
				((IDraggable)connection).IsDragged = true;
			});
			list.ForEach(delegate(ILogicItemWithSize portProvider)
			{
				((IDraggable)portProvider).IsDragged = true;
			});
			using (UndoManager.Current.CreateDisposableCollection())
			{
				foreach (ILogicItemWithSize item in list)
				{
					Vector position = ((IConfigurationItemLogic)item).Position;
					switch (moveDirection)
					{
						case MoveDirection.Up:
							position.Y -= nextMultipleOfGridInterval;
							break;
						case MoveDirection.Down:
							position.Y += nextMultipleOfGridInterval;
							break;
						case MoveDirection.Left:
							position.X -= nextMultipleOfGridInterval;
							break;
						case MoveDirection.Right:
							position.X += nextMultipleOfGridInterval;
							break;
					}
					bool isIntersected = IsItemIntersected(item, position);
					if (isIntersected && findAlternatePosition)
					{
						position = GetLegalGridPositionForItem(position, item, LogicEditorViewModel.SearchMode.All);
						isIntersected = IsItemIntersected(item, position);
					}
					if (!isIntersected)
					{
						dictionary.Add(item, ((IConfigurationItemLogic)item).Position);
						SetPortProviderPosition(item, position);
						result = true;
					}
					((IDraggable)item).IsDragged = false;
				}
				CalculateConnections(dictionary);
				groupConnections.Connections.ForEach(delegate(IConnection connection)
				{
					((IDraggable)connection).IsDragged = false;
				});
				// Returning inside the using block still disposes the undo collection, so all
				// moves and routing form one undo step.
				return result;
			}
		}

		public void RemoveConfigurationItemLogic(IConfigurationItem item)
		{
			RemoveConfigurationItemLogics(new IConfigurationItem[1]
			{
				item
			});
		}

		public void RemoveConfigurationItemLogics(IEnumerable<IConfigurationItem> items)
		{
			// Every connection attached to a removed port provider is added to the list.
			// Connections are removed first, then providers, then notes, all in one undo step.
			// Distinct stops a connection from being removed twice when it touches two removed
			// providers or was also passed in directly.
			List<IConfigurationItem> list = items.ToList();
			foreach (IConfigurationItemPortProvider item in list.OfType<IConfigurationItemPortProvider>().ToList())
			{
				list.AddRange(Connections.Where((IConnection connection) => connection.Sink.PortProvider == item || connection.Source.PortProvider == item));
			}
			using (UndoManager.Current.CreateDisposableCollection())
			{
				foreach (IConnection connection in list.Distinct().OfType<IConnection>())
				{
					connection.Remove();
				}
				foreach (IConfigurationItemPortProvider portProvider in list.Distinct().OfType<IConfigurationItemPortProvider>())
				{
					RemovePortProvider(portProvider);
				}
				foreach (Note note in list.Distinct().OfType<Note>())
				{
					RemoveNote(note);
				}
			}
		}

		public void RemoveConnectionsForPort(IConfigurationItemPort port)
		{
			// Matches the port at either end of the connection. When nothing matches, no undo
			// collection is opened.
			List<IConnection> list = Connections.Where((IConnection connection) => connection.Sink == port || connection.Source == port).ToList();
			if (!list.Any())
			{
				return;
			}
			using (UndoManager.Current.CreateDisposableCollection())
			{
				foreach (IConnection item in list)
				{
					item.Remove();
				}
			}
		}

		/// <summary>
		/// Removes all port providers, together with their connections, and then the page itself,
		/// as one undo step.
		/// </summary>
		public virtual void RemoveLogicPage()
		{
			using (UndoManager.Current.CreateDisposableCollection())
			{
				RemoveConfigurationItemLogics(PortProviders);
				UndoManager.Current.AddItem(new CompileableUndoItem(AddLogicPageUndo, RemoveLogicPageUndo, null, null, null), redo: true);
			}
		}

		public override void SelectAsCurrentConfigurationItem()
		{
			// The station's current page is set before the base selection logic runs.
			Station.CurrentLogicPage = this;
			base.SelectAsCurrentConfigurationItem();
		}

		public override string ToString()
		{
			return Name;
		}

		internal void AddLogicPageUndo(object sender, EventArgs eventArgs)
		{
			// Adding a page that is already in the station does nothing. A PageIndex of 0 means no
			// index has been assigned yet; the page then takes one more than the highest index
			// among the existing non-null pages, or 1 if there are none. For example, pages 1, 2
			// and 4 give 5.
			if (!Station.LogicPages.Contains(this))
			{
				Project.CurrentProject.IsProjectDirty = true;
				if (PageIndex == 0)
				{
					IEnumerable<LogicPage> source = from logicPage in Station.LogicPages
						where logicPage != null
						select logicPage;
					PageIndex = (source.Any() ? (source.Max((LogicPage page) => page.PageIndex) + 1) : 1);
					UpdateName();
				}
				Station.LogicPages.Add(this);
				// Group pages are kept out of the project registry.
				if (!IsGroup)
				{
					ProjectRegistry.Register(this, ViewType.Logic);
				}
			}
		}

		internal override string GetName()
		{
			// A non-empty TagName takes precedence. Otherwise the name is the header followed by
			// the index, for example the header then " 3" for PageIndex 3.
			if (!string.IsNullOrEmpty(TagName))
			{
				return TagName;
			}
			return GetSystemName();
		}

		internal override string GetSystemName()
		{
			return $"{Header} {PageIndex}";
		}

		internal void RemoveLogicPageUndo(object sender, EventArgs eventArgs)
		{
			Project.CurrentProject.IsProjectDirty = true;
			ProjectRegistry.Remove(this, ViewType.Logic);
			Station.LogicPages.Remove(this);
			// A removed page is hidden as well as being taken out of the station.
			ShowPage = false;
		}

		internal void RemoveNote(Note logicItem)
		{
			UndoManager.Current.AddItem(new UndoItem(AddNoteUndo, RemoveNoteUndo, logicItem, logicItem), redo: true);
		}

		internal void RemovePortProvider(IConfigurationItemPortProvider portProvider)
		{
			// Providers that are not on the page are ignored. Removing a function block notifies
			// the station that its capabilities changed. Removing a CustomFunctionBlock also
			// removes its group page.
			if (PortProviders.Contains(portProvider))
			{
				UndoManager.Current.AddItem(new CompileableUndoItem(AddPortProviderUndo, RemovePortProviderUndo, portProvider, portProvider, null, null, Compiler), redo: true);
				if (portProvider is IFunctionBlock)
				{
					Station.StationCapabilitiesChanged();
				}
				(portProvider as CustomFunctionBlock)?.GroupLogicPage.RemoveLogicPage();
			}
		}

		internal void ResizeFunctionBlock(IFunctionBlock item, double height)
		{
			// Height changes smaller than 1 are ignored. The undo item stores the width together
			// with the old and new heights as vectors for ResizeFunctionBlockUndo.
			if (!(Math.Abs(height - item.Size.Height) < 1.0))
			{
				double oldHeight = item.Size.Height;
				UndoManager.Current.AddItem(ResizeFunctionBlockUndo, ResizeFunctionBlockUndo, item, item, new Vector(item.Size.Width, oldHeight), new Vector(item.Size.Width, height));
				// Other items are pushed down only when the block grew and now overlaps something
				// on an initialized project. Only items whose top is at or below the block's old
				// bottom are pushed.
				if (Project.CurrentProject.IsInitialized && PortProviders.Contains(item) && IsItemIntersected(item, item.Position) && height > oldHeight)
				{
					double oldBottom = item.Position.Y + oldHeight;
					// This is the growth of the bottom edge rounded to the grid. For example, Y
					// 100 with old height 80 and current height 120 gives 220 - 180 = 40 before
					// rounding.
					int multipleOfGridInterval = LogicEditorViewModel.GetMultipleOfGridInterval(item.Position.Y + item.Size.Height - oldBottom);
					List<IPortProvider> list = new List<IPortProvider>();
					foreach (IPortProvider portProvider in PortProviders.Where((IPortProvider a) => a != item))
					{
						Rect rect = LogicEditorViewModel.CalculateBoundingBox(portProvider);
						if (oldBottom > rect.Top)
						{
							continue;
						}
						list.Add(portProvider);
						Vector position;
						// An item that would go past the page's Height is placed at a searched
						// legal position instead. It is flagged as dragged during the search.
						if (rect.Bottom + multipleOfGridInterval <= Height)
						{
							position = new Vector(portProvider.Position.X, portProvider.Position.Y + multipleOfGridInterval);
						}
						else
						{
							portProvider.IsDragged = true;
							position = GetLegalGridPositionForItem(portProvider.Position, portProvider, LogicEditorViewModel.SearchMode.All);
							portProvider.IsDragged = false;
						}
						SetPortProviderPosition(portProvider, position);
					}
					// Every connection on any port of a moved item is re-routed, once each.
					CalculateRoutingFor((from port in list.SelectMany((IPortProvider portProvider) => portProvider.Ports)
						from connection in port.Connections
						select connection).Distinct());
				}
			}
		}

		/// <summary>
		/// Serves as both the undo and the redo handler. The vector's X is the width and its Y is
		/// the height.
		/// </summary>
		private static void ResizeFunctionBlockUndo(object sender, EventArgs eventArgs)
		{
			IFunctionBlock functionBlock = (IFunctionBlock)sender;
			Vector parameter = ((EventArgs<Vector>)eventArgs).Parameter;
			functionBlock.Size = new Size(parameter.X, parameter.Y);
		}

		private static void SetPortProviderPositionUndo(object sender, EventArgs eventArgs)
		{
			((IConfigurationItemLogic)sender).Position = ((EventArgs<Vector>)eventArgs).Parameter;
		}

		private void AddNoteUndo(object sender, EventArgs arg2)
		{
			Project.CurrentProject.IsProjectDirty = true;
			ILogicItemWithSize logicItemWithSize = (ILogicItemWithSize)sender;
			ConfigurationItemsLogic.Add(logicItemWithSize);
			logicItemWithSize.AddedToLogicPage(this);
		}

		private void AddPortProviderUndo(object sender, EventArgs eventArgs)
		{
			Project.CurrentProject.IsProjectDirty = true;
			Project.CurrentProject.ResetVerifiedToken();
			IPortProvider portProvider = (IPortProvider)sender;
			portProvider.AddedToLogicPage(this);
			// Each port's adorner is added to the logic items together with the provider.
			// RemovePortProviderUndo removes them again.
			ConfigurationItemsLogic.Add(portProvider);
			foreach (PortBase port in portProvider.Ports)
			{
				ConfigurationItemsLogic.Add(port.Adorner);
			}
			PortProviders.Add(portProvider);
			// UsedInputs and UsedOutputs keep one entry per Factory, so a second item from the
			// same factory is not listed again.
			if (portProvider is InputLogic input && UsedInputs.All((InputLogic i) => i.Factory != input.Factory))
			{
				UsedInputs.Add(input);
			}
			if (portProvider is OutputLogic output && UsedOutputs.All((OutputLogic o) => o.Factory != output.Factory))
			{
				UsedOutputs.Add(output);
			}
		}

		private void RemoveNoteUndo(object sender, EventArgs args)
		{
			Project.CurrentProject.IsProjectDirty = true;
			ILogicItemWithSize logicItemWithSize = (ILogicItemWithSize)sender;
			ConfigurationItemsLogic.Remove(logicItemWithSize);
			SelectedItems.Remove(logicItemWithSize);
			logicItemWithSize.RemovedFromLogicPage();
		}

		private void RemovePortProviderUndo(object sender, EventArgs eventArgs)
		{
			Project.CurrentProject.IsProjectDirty = true;
			Project.CurrentProject.ResetVerifiedToken();
			IPortProvider portProvider = (IPortProvider)sender;
			portProvider.RemovedFromLogicPage();
			ConfigurationItemsLogic.Remove(portProvider);
			foreach (PortBase port in portProvider.Ports)
			{
				ConfigurationItemsLogic.Remove(port.Adorner);
			}
			PortProviders.Remove(portProvider);
			// For providers of other kinds, the as casts yield null, so these removals do nothing.
			UsedInputs.Remove(portProvider as InputLogic);
			UsedOutputs.Remove(portProvider as OutputLogic);
			SelectedItems.Remove(portProvider);
		}
	}
}
