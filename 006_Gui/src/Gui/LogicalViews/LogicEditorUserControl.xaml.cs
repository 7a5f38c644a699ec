/*
 * Code-behind for a WPF logic page editor. It keeps two selections in step: the ListView's
 * SelectedItems, which holds port providers and the sub connections drawn for connections, and the
 * LogicPage's SelectedItems, which holds sized items and whole connections. Clicks on items,
 * rubber-band drags on the background and tree changes in the project all feed SelectItems and
 * DeSelectItem. ListViewOnSelectionChanged then mirrors the list into the page, and
 * OnSelectionChanged pushes the result back as the project's current configuration item. Panning,
 * Ctrl+wheel zoom and arrow-key moves share the scroll viewer state kept in the fields.
 */
using NLog;
using MeldaRo.Global.Contracts;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Cursors = System.Windows.Input.Cursors;

namespace MeldaRo.Gui.LogicalViews
{
	public partial class LogicEditorUserControl
	{
		#region PrivateMembers

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Both hand cursors are read once from embedded resources. They are shown while panning:
		/// open while idle and closed while the button is held.
		/// </summary>
		private static readonly Cursor ClosedHand = new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream("MeldaRo.Gui.Resources.closedhand.cur"));
		private static readonly Cursor OpenHand = new Cursor(Assembly.GetExecutingAssembly().GetManifestResourceStream("MeldaRo.Gui.Resources.openhand.cur"));
		/// <summary>
		/// Set only while OnSelectionChanged writes CurrentConfigurationItem, so
		/// OnCurrentConfigurationItemChanged ignores the change this control makes itself instead
		/// of rebuilding the selection from it.
		/// </summary>
		private bool myChangedConfigurationItem;
		private bool myIsDraggingSelectionRect;
		private bool myIsLeftMouseButtonDownOnWindow;
		private bool myIsLeftMouseDownOnLogicItem;
		/// <summary>
		/// myIsPanning is the toggled panning mode, where a left drag scrolls. myIsTemporaryPanning
		/// lasts only while the middle button is held. StopPanning clears both.
		/// </summary>
		private bool myIsPanning;
		private bool myIsTemporaryPanning;
		/// <summary>
		/// Both are points in myLogicEditorView coordinates, captured before a zoom and read by
		/// ScrollToCenter. The mouse position takes precedence and is cleared after one use.
		/// </summary>
		private Point? myLastCenterPosition;
		private Point? myLastMousePosition;
		private LogicPage myLogicPage;
		private Point myOriginPanningPoint;
		private Point myOrigMouseDownPoint;
		private CollectionChangedExtensionMethods.CollectionSynchronizer<IPortProvider> myPortProviderSynchronizer;
		private Project myProject;
		/// <summary>
		/// Scroll offsets saved when the control is hidden and restored when it becomes visible
		/// again.
		/// </summary>
		private Point myScrollViewerPosition;
		#endregion

		#region Constructor

		public LogicEditorUserControl()
		{
			InitializeComponent();
		}

		#endregion

		public void ClearSelection()
		{
			// The page selection is cleared before the list, so ListViewOnSelectionChanged finds
			// nothing left to remove from the page for the list's removals.
			myLogicPage.SelectedItems.Clear();
			myListView.SelectedItems.Clear();
		}

		public Point GetMousePosition()
		{
			return Mouse.GetPosition(myLogicEditorView);
		}

		public Point GetScrollViewerPosition()
		{
			// Handed to the page as its ScrollViewOffset delegate in OnDataContextChanged.
			return new Point(myScrollViewer.HorizontalOffset, myScrollViewer.VerticalOffset);
		}

		/// <summary>
		/// Toggles panning mode. Turning it on switches the list to the open-hand cursor and sets
		/// the station logic's PanningMode flag.
		/// </summary>
		public void Panning()
		{
			if (myIsPanning)
			{
				StopPanning();
			}
			else
			{
				myListView.Cursor = OpenHand;
				myLogicPage.Station.Logic.PanningMode = true;
				myIsPanning = true;
			}
		}

		#region ContextMenu Functions

		private void AddNoteOnClick(object sender, RoutedEventArgs e)
		{
			// Mouse position inside the menu is subtracted from the position in the view, which
			// yields the view coordinates of the menu's origin. For example, (300,200) in the view
			// and (5,8) in the menu place the note at (295,192).
			var oPosition = (Vector)Mouse.GetPosition(myContextMenu);
			var vPosition = (Vector)Mouse.GetPosition(myLogicEditorView);
			myLogicPage.AddNote(new Note
			{
				Position = vPosition - oPosition
			});
		}

		#endregion

		#region MouseDrag

		/// <summary>
		/// Hides the rubber band and selects each sized item and connection that lies wholly inside
		/// it, after the band has grown by 10 on every side. A drag from (100,100) to (200,150)
		/// tests against the rect (90,90) with size 120×70.
		/// </summary>
		private void ApplyDragSelectionRect()
		{
			myDragSelectionCanvas.Visibility = Visibility.Collapsed;
			double x = Canvas.GetLeft(myDragSelectionBorder);
			double y = Canvas.GetTop(myDragSelectionBorder);
			double width = myDragSelectionBorder.Width;
			double height = myDragSelectionBorder.Height;

			var dragSelectionRect = new Rect(x, y, width, height);
			dragSelectionRect.Inflate(10, 10);
			ClearSelection();
			foreach (ILogicItemWithSize logicItem in myLogicPage.ConfigurationItemsLogic.OfType<ILogicItemWithSize>())
			{
				var logicItemRect = new Rect(logicItem.Position.X, logicItem.Position.Y, logicItem.Control.Width, logicItem.Control.Height);
				if (dragSelectionRect.Contains(logicItemRect))
				{
					SelectItems(logicItem);
				}
			}
			foreach (IConnection connection in myLogicPage.Connections)
			{
				if (dragSelectionRect.Contains(connection.BoundingBox))
				{
					SelectItems(connection);
				}
			}
		}

		/// <summary>
		/// Removes an item from the list selection. Sub connections are shared between connections,
		/// so a sub connection is removed only when none of the other connections it belongs to is
		/// still selected on the page.
		/// </summary>
		private void DeSelectItem(IConfigurationItemLogic logicItem)
		{
			var guiConnection = logicItem as IGuiConnection;
			var connection = logicItem as IConnection;
			if (guiConnection != null)
			{
				//Note: Deselect also DataConnections
				var connections = guiConnection.Connections;
				foreach (IConnection conn in connections)
				{
					foreach (IGuiConnection subCon in conn.SubConnections)
					{
						// Keeps the sub connection unless each connection it belongs to is either
						// one being deselected here or already off the page selection.
						if (subCon.Connections.All(c => connections.Contains(c) || !myLogicPage.SelectedItems.Contains((IConfigurationItemLogic)c)))
						{
							myListView.SelectedItems.Remove(subCon);
						}
					}
				}
			}
			else if (connection != null)
			{
				foreach (IGuiConnection conn in connection.SubConnections)
				{
					if (conn.Connections.All(c => connection == c || !myLogicPage.SelectedItems.Contains((IConfigurationItemLogic)c)))
					{
						myListView.SelectedItems.Remove(conn);
					}
				}
			}
			else
			{
				myListView.SelectedItems.Remove(logicItem);
			}
		}

		private void InitDragSelectionRect(Point pt1, Point pt2)
		{
			UpdateDragSelectionRect(pt1, pt2);
			myDragSelectionCanvas.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Mirrors list changes into the page selection. A connection joins the page selection only
		/// once every one of its sub connections is selected in the list. Added items that are
		/// neither sub connections nor sized items are not copied.
		/// </summary>
		private void ListViewOnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			foreach (IConfigurationItemLogic item in e.AddedItems)
			{
				var itemConnection = item as IGuiConnection;
				if (itemConnection != null)
				{
					foreach (IConnection connection in itemConnection.Connections)
					{
						if (!myLogicPage.SelectedItems.Contains((IConfigurationItemLogic)connection) && connection.SubConnections.All(subConnection => myListView.SelectedItems.Contains(subConnection)))
						{
							myLogicPage.SelectedItems.Add((IConfigurationItemLogic)connection);
						}
					}
				}
				else if (item is ILogicItemWithSize && !myLogicPage.SelectedItems.Contains(item))
				{
					myLogicPage.SelectedItems.Add(item);
				}
			}
			foreach (IConfigurationItemLogic item in e.RemovedItems)
			{
				var itemConnection = item as IGuiConnection;
				if (itemConnection != null)
				{
					foreach (IConnection connection in itemConnection.Connections)
					{
						// The connection leaves the page selection when each of its sub
						// connections is unselected or still belongs to another selected
						// connection. Otherwise the remaining sub connections keep it selected.
						if (connection.SubConnections.All(c => !myListView.SelectedItems.Contains(c) || c.Connections.Any(conn => connection != conn && myLogicPage.SelectedItems.Contains((IConfigurationItemLogic)conn))))
						{
							myLogicPage.SelectedItems.Remove((IConfigurationItemLogic)connection);
						}
					}
				}
				else
				{
					myLogicPage.SelectedItems.Remove(item);
				}
			}
			// Marked handled so the selection change does not bubble further.
			e.Handled = true;
		}

		#endregion
		
		#region MouseDragLogicItems

		private void LogicItemMouseDown(object sender, MouseButtonEventArgs e)
		{
			var fe = sender as FrameworkElement;
			// Gives the list keyboard focus, so arrow keys reach OnKeyDown after an item is
			// clicked.
			myListView.Focus();
			if (fe != null)
			{
				var logicItem = fe.DataContext as IConfigurationItemLogic;
				if (logicItem != null)
				{
					if (myIsPanning)
					{
						// In panning mode an item click only records where the drag starts.
						// Selection is left untouched.
						myOriginPanningPoint = e.GetPosition(myScrollViewer);
						myListView.Cursor = ClosedHand;
					}
					else
					{
						// Dispatch PortProvider for debug mode
						if (GuiData.Instance.Settings.Connection.IsSimulating && e.ChangedButton == MouseButton.Left)
						{
							try
							{
								// With simulation on, a left click dispatches the clicked hardware
								// item's state. A failure is swallowed, and a message is shown
								// only when the page is in Simulation mode.
								myLogicPage.Station.Logic.DispatchState(logicItem as ILogicConfigurationItemHardware);
							}
							catch (Exception)
							{
								if (LogicPageMode.Simulation == myLogicPage.Station.Logic.Mode)
								{
									ErrorTypes.Simulation__NotInDebugModeSimulation.Show(null);
								}
							}
						}

						myIsLeftMouseDownOnLogicItem = true;
						// Ctrl-click toggles the item in or out of the current selection.
						if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
						{
							if (myListView.SelectedItems.Contains(logicItem))
							{
								DeSelectItem(logicItem);
								OnSelectionChanged();
							}
							else
							{
								SelectItems(fe);
								OnSelectionChanged();
							}
						}
						else if (e.ChangedButton == MouseButton.Left && !myListView.SelectedItems.Contains(logicItem))
						{
							ClearSelection();
							SelectItems(fe);
							OnSelectionChanged();
						}
					}
				}
			}
			e.Handled = true;
		}

		private void LogicItemMouseUp(object sender, MouseButtonEventArgs e)
		{
			var fe = sender as FrameworkElement;
			if (fe != null)
			{
				var logicItem = fe.DataContext as IConfigurationItemLogic;
				// Acts only when the matching mouse-down landed on an item and panning is off.
				if (logicItem != null && myIsLeftMouseDownOnLogicItem && !myIsPanning)
				{
					if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
					{
						// Without Ctrl, a left release reduces the selection to this item. Another
						// button does so only when the item was not selected, so a right click
						// inside a multi-selection keeps it.
						if (e.ChangedButton == MouseButton.Left || !myListView.SelectedItems.Contains(logicItem))
						{
							ClearSelection();
							SelectItems(fe);
							OnSelectionChanged();
						}
					}
					myIsLeftMouseDownOnLogicItem = false;
					(VisualTreeHelper.GetParent(myListView) as UIElement)?.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left)
					{
						RoutedEvent = MouseDownEvent,
						Source = this
					});
					if (e.ChangedButton == MouseButton.Left)
					{
						e.Handled = true;
					}
				}
			}
		}

		#endregion

		private void MoveSelectedItems(LogicPage.MoveDirection direction)
		{
			var items = myLogicPage.SelectedItems.OfType<ILogicItemWithSize>().ToList();
			// Moves every selected sized item by 10 in the given direction. Connections in the
			// selection are not passed.
			myLogicPage.MoveItemsOnLogicPage(items, direction, 10, false);
		}

		private void OnCurrentConfigurationItemChanged(object sender, PropertyChangedEventArgs e)
		{
			// Syncs the project tree to the page. A logic item that is not a port becomes the sole
			// selection. An IO container selects the port providers of each of its hardware port
			// providers. A factory selects its own port providers. Each matching case clears
			// first, so if an item matches several, the last one wins.
			if (e.PropertyName == "CurrentConfigurationItem")
			{
				if (!myChangedConfigurationItem)
				{
					ITreeViewItem currentConfigurationItem = myProject.CurrentConfigurationItem;
					var currentItem = currentConfigurationItem as IConfigurationItemLogic;
					if (currentItem != null && !(currentConfigurationItem is IConfigurationItemPort))
					{
						ClearSelection();
						SelectItems(currentItem);
						OnSelectionChanged();
					}

					var hardwareItem = currentConfigurationItem as IConfigurationItemIoContainer;
					if (hardwareItem != null)
					{
						ClearSelection();
						foreach (IConfigurationItemIo hwpp in hardwareItem.HardwarePortProviders)
						{
							SelectChildrenOfItemFactory(hwpp);
						}
					}
					var itemFactory = currentConfigurationItem as ILogicItemFactory;
					if (itemFactory != null)
					{
						ClearSelection();
						SelectChildrenOfItemFactory(itemFactory);
					}
				}
			}
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Hands SelectItems and DeSelectItem to the page's SelectedItems collection, so
			// page-side changes reach the list.
			myLogicPage = DataContext as LogicPage;
			if (myLogicPage != null)
			{
				myLogicPage.ScrollViewOffset += GetScrollViewerPosition;
				myLogicPage.SelectedItems.OnUpdateCollection(SelectItems, DeSelectItem);
			}
		}

		private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				// Event subscriptions live only while the control is visible, and each is removed
				// again in the hidden branch below, except the Connections hook.
				myProject = Project.CurrentProject;
				myProject.PropertyChanged += OnCurrentConfigurationItemChanged;
				GuiData.Instance.Settings.Connection.PropertyChanged += OnSettingsOnPropertyChanged;
				// Adding a port provider makes it the sole selection and refocuses the list.
				// Removing one clears the selection.
				myPortProviderSynchronizer = myLogicPage.PortProviders.OnUpdateCollection(
					portProvider =>
					{
						ClearSelection();
						SelectItems(portProvider);
						OnSelectionChanged();

						myListView.Focus();
					},
					portProvider =>
					{
						ClearSelection();
					});

				myLogicPage.Connections.OnUpdateCollection(null, connection =>
				{
					ClearSelection();
				});
				myLogicPage.PropertyChanged += OnLogicPagePropertyChanged;

				double zoomFactor = (myLogicEditorView.LayoutTransform as ScaleTransform)?.ScaleX ?? 1.0;
				// Reapplies the page's zoom when the view's scale differs from it by more than
				// 0.05. This can happen if the zoom changed while the control was hidden.
				if (Math.Abs(myLogicPage.ZoomFactor - zoomFactor) > 0.05)
				{
					OnLogicPagePropertyChanged(this, new PropertyChangedEventArgs("ZoomFactor"));
				}
				myScrollViewer.ScrollToHorizontalOffset(myScrollViewerPosition.X);
				myScrollViewer.ScrollToVerticalOffset(myScrollViewerPosition.Y);
			}
			else
			{
				// Saves the scroll offsets before unsubscribing, so the next visible pass can
				// restore them.
				myScrollViewerPosition = new Point(myScrollViewer.HorizontalOffset, myScrollViewer.VerticalOffset);

				myProject.PropertyChanged -= OnCurrentConfigurationItemChanged;
				GuiData.Instance.Settings.Connection.PropertyChanged -= OnSettingsOnPropertyChanged;
				myPortProviderSynchronizer.Stop();
				myLogicPage.PropertyChanged -= OnLogicPagePropertyChanged;
			}
		}

		#region Event Handler

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (GuiData.Instance.Settings.Connection.IsEditable)
			{
				// Arrow keys move the selection by 10 only when editing is allowed and Ctrl is not
				// held.
				if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control)
				{
					if (Key.Up == e.Key)
					{
						MoveSelectedItems(LogicPage.MoveDirection.Up);
						e.Handled = true;
					}
					if (Key.Down == e.Key)
					{
						MoveSelectedItems(LogicPage.MoveDirection.Down);
						e.Handled = true;
					}
					if (Key.Left == e.Key)
					{
						MoveSelectedItems(LogicPage.MoveDirection.Left);
						e.Handled = true;
					}
					if (Key.Right == e.Key)
					{
						MoveSelectedItems(LogicPage.MoveDirection.Right);
						e.Handled = true;
					}
				}
			}
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
		}

		private void OnLogicPagePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A zoom factor below 0.01 asks for fit-to-content. The zoom becomes the smaller of
			// the two viewport/content ratios, so all content fits. For example, a 800×600
			// viewport and a 1600×800 content rect give min(0.5, 0.75) = 0.5.
			if (e.PropertyName == "ZoomFactor")
			{
				Point center = new Point(myScrollViewer.ViewportWidth / 2, myScrollViewer.ViewportHeight / 2);
				// Falls back to the current viewport centre. The content centre below replaces it
				// whenever the page has sized items.
				myLastCenterPosition = myScrollViewer.TranslatePoint(center, myLogicEditorView);

				List<ILogicItemWithSize> logicItems = myLogicPage.ConfigurationItemsLogic.OfType<ILogicItemWithSize>().ToList();
				Rect logicItemsRect = Rect.Empty;
				if (logicItems.Any())
				{
					// Content bounds are the union of port provider rects and connection bounding
					// boxes, padded by 10 on every side.
					logicItemsRect = myLogicPage.PortProviders.Aggregate(Rect.Empty, (current, itemPortProvider) => Rect.Union(current, new Rect(itemPortProvider.Position.X, itemPortProvider.Position.Y, itemPortProvider.Size.Width, itemPortProvider.Size.Height)));
					logicItemsRect = myLogicPage.Connections.Aggregate(logicItemsRect, (current, connection) => Rect.Union(current, connection.BoundingBox));
					logicItemsRect.Inflate(10, 10);
					myLastCenterPosition = new Point(logicItemsRect.X + logicItemsRect.Width / 2, logicItemsRect.Y + logicItemsRect.Height / 2);
				}

				double zoomFactor = myLogicPage.ZoomFactor;
				bool needToSetScrollbarPosition = zoomFactor < 0.01;
				if (zoomFactor < 0.01)
				{
					// Empty or degenerate content (1 or less in either dimension) falls back to a
					// zoom of 1.0.
					if (logicItemsRect.Width > 1 && logicItemsRect.Height > 1)
					{
						zoomFactor = Math.Min(myScrollViewer.ViewportWidth / logicItemsRect.Width, myScrollViewer.ViewportHeight / logicItemsRect.Height);
					}
					else
					{
						zoomFactor = 1.0;
					}
				}
				myLogicEditorView.LayoutTransform = new ScaleTransform(zoomFactor, zoomFactor);
				myLogicPage.ZoomFactor = zoomFactor;
				// Only the fit-to-content path scrolls here. Other zoom changes recentre through
				// OnScrollViewerScrollChanged once the extent changes.
				if (needToSetScrollbarPosition)
				{
					ScrollToCenter();
				}
			}
		}

		private void OnScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			// Plain scrolling leaves the extent alone. Only a change of more than 1 in extent, as
			// caused by zooming, triggers recentring.
			if (Math.Abs(e.ExtentHeightChange - 0.0) > 1 || Math.Abs(e.ExtentWidthChange - 0.0) > 1)
			{
				ScrollToCenter();
			}
		}

		private void OnSelectionChanged()
		{
			// Guards the CurrentConfigurationItem writes below against the feedback described at
			// the field.
			myChangedConfigurationItem = true;
			if (myProject.CurrentStation.CurrentLogicPage == myLogicPage)
			{
				// With exactly one item selected, a hardware item reports its factory as the
				// current item and is reselected. Any other item reports itself. No selection or
				// several selected items report the page.
				if (myLogicPage.SelectedItems.Count == 1)
				{
					var currentLogicItem = myLogicPage.SelectedItems.First() as ILogicConfigurationItemHardware;
					if (currentLogicItem != null)
					{
						myProject.CurrentConfigurationItem = currentLogicItem.Factory;
						SelectItems(currentLogicItem);
					}
					else
					{
						myProject.CurrentConfigurationItem = (ITreeViewItem)myLogicPage.SelectedItems.First();
					}
				}
				else
				{
					myProject.CurrentConfigurationItem = myLogicPage;
				}
			}
			myChangedConfigurationItem = false;
		}

		private void OnSettingsOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if (propertyChangedEventArgs.PropertyName == "IsSimulating")
			{
				if (GuiData.Instance.Settings.Connection.IsSimulating)
				{
					// Invoked on the application dispatcher because the settings change may come
					// from another thread. Switching simulation on empties the selection.
					Application.Current.Dispatcher.Invoke(new Action(OnSimulationChanged));
				}
			}
		}

		private void OnSimulationChanged()
		{
			ClearSelection();
			OnSelectionChanged();
		}

		/// <summary>
		/// Scrolls so that a remembered point stays under the same screen spot after a zoom. After
		/// a wheel zoom this is the mouse position, used once and cleared. Otherwise it is the last
		/// centre position.
		/// </summary>
		private void ScrollToCenter()
		{
			Point? firstPoint = null;
			Point? secondPoint = null;
			if (myLastMousePosition == null)
			{
				if (myLastCenterPosition != null)
				{
					//Before Zooming
					Point center = new Point(myScrollViewer.ViewportWidth / 2, myScrollViewer.ViewportHeight / 2);
					Point pointInLogicEditorView = myScrollViewer.TranslatePoint(center, myLogicEditorView);
					firstPoint = myLastCenterPosition;
					secondPoint = pointInLogicEditorView;
				}
			}
			else
			{
				//Mouse wheel scrolling
				firstPoint = myLastMousePosition;
				secondPoint = Mouse.GetPosition(myLogicEditorView);
				myLastMousePosition = null;
			}

			if (firstPoint != null)
			{
				double firstDiffX = secondPoint.Value.X - firstPoint.Value.X;
				double firstDiffY = secondPoint.Value.Y - firstPoint.Value.Y;

				// The drift in view coordinates is scaled by the extent divided by fixed 1600 and
				// 1200 before it is applied. For example, a 20 px horizontal drift with an extent
				// width of 3200 gives zx = 2, which lowers the horizontal offset by 40.
				double zx = myScrollViewer.ExtentWidth / 1600;
				double zy = myScrollViewer.ExtentHeight / 1200;

				double horizontalOffset = myScrollViewer.HorizontalOffset - firstDiffX * zx;
				double verticalOffset = myScrollViewer.VerticalOffset - firstDiffY * zy;
				// A zero-sized viewport can leave a NaN offset. Scrolling is skipped in that case.
				if (double.IsNaN(horizontalOffset) || double.IsNaN(verticalOffset))
				{
					return;
				}
				myScrollViewer.ScrollToHorizontalOffset(horizontalOffset);
				myScrollViewer.ScrollToVerticalOffset(verticalOffset);
			}
		}

		private void SelectChildrenOfItemFactory(ILogicItemFactory factory)
		{
			foreach (IConfigurationItemPortProvider provider in factory.ConfigurationItemPortProviders)
			{
				SelectItems(provider);
			}
		}

		private void SelectItems(FrameworkElement frameworkElement)
		{
			SelectItems((IConfigurationItemLogic)frameworkElement.DataContext);
		}

		/// <summary>
		/// Selects in the list what the page item stands for. A connection expands to its sub
		/// connections, and a sub connection expands to every sub connection of each connection it
		/// belongs to. Items already selected are skipped, so the list holds no duplicates.
		/// </summary>
		private void SelectItems(IConfigurationItem logicItem)
		{
			var itemConnection = logicItem as IGuiConnection;
			var connection = logicItem as IConnection;
			var itemsToSelect = new List<IConfigurationItem>();

			if (itemConnection != null)
			{
				itemsToSelect.AddRange(itemConnection.Connections.SelectMany(itemConnectionConnections => itemConnectionConnections.SubConnections));
			}
			else if (connection != null)
			{
				itemsToSelect.AddRange(connection.SubConnections);
			}
			else
			{
				itemsToSelect.Add(logicItem);
			}

			foreach (IConfigurationItem itemToSelect in itemsToSelect.Where(item => !myListView.SelectedItems.Contains(item)))
			{
				myListView.SelectedItems.Add(itemToSelect);
			}
		}

		private void StopPanning()
		{
			myIsTemporaryPanning = false;
			myIsPanning = false;
			myLogicPage.Station.Logic.PanningMode = false;
			myListView.Cursor = null;
		}

		/// <summary>
		/// Normalises two drag corners into a top-left origin and a non-negative size. For example,
		/// (50,40) and (20,70) become x=20, y=40, width=30, height=30.
		/// </summary>
		private void UpdateDragSelectionRect(Point pt1, Point pt2)
		{
			double x, y, width, height;

			if (pt2.X < pt1.X)
			{
				x = pt2.X;
				width = pt1.X - pt2.X;
			}
			else
			{
				x = pt1.X;
				width = pt2.X - pt1.X;
			}
			if (pt2.Y < pt1.Y)
			{
				y = pt2.Y;
				height = pt1.Y - pt2.Y;
			}
			else
			{
				y = pt1.Y;
				height = pt2.Y - pt1.Y;
			}

			Canvas.SetLeft(myDragSelectionBorder, x);
			Canvas.SetTop(myDragSelectionBorder, y);
			myDragSelectionBorder.Width = width;
			myDragSelectionBorder.Height = height;
		}

		#region ScrollViewerMouse

		private void WindowMouseDown(object sender, MouseButtonEventArgs e)
		{
			myListView.Focus();
			// In panning mode a press only anchors the drag and shows the closed hand.
			if (myIsPanning)
			{
				myOriginPanningPoint = e.GetPosition(myScrollViewer);
				myListView.Cursor = ClosedHand;
				e.Handled = true;
			}
			else
			{
				if (e.ChangedButton == MouseButton.Left)
				{
					// A left press on the background clears the selection, records the start point
					// and captures the mouse. This lets moves outside the list still update the
					// rubber band.
					ClearSelection();
					OnSelectionChanged();

					myIsLeftMouseButtonDownOnWindow = true;
					myOrigMouseDownPoint = e.GetPosition(myListView);
					myListView.CaptureMouse();
					e.Handled = true;
				}
				else if (e.MiddleButton == MouseButtonState.Pressed)
				{
					// The middle button starts a temporary pan that lasts until it is released in
					// WindowMouseUp.
					if (!myIsTemporaryPanning)
					{
						myListView.Cursor = ClosedHand;
						myOriginPanningPoint = Mouse.GetPosition(myScrollViewer);
						myIsTemporaryPanning = true;
					}
					e.Handled = true;
				}
			}
		}

		private void WindowMouseMove(object sender, MouseEventArgs e)
		{
			// Each move scrolls by the pointer delta and then re-anchors, so the content follows
			// the pointer. A 15 px move to the right lowers the horizontal offset by 15.
			if (myIsTemporaryPanning || (e.LeftButton == MouseButtonState.Pressed && myIsPanning))
			{
				Point originPoint = myOriginPanningPoint;
				myOriginPanningPoint = e.GetPosition(myScrollViewer);
				double dx = myOriginPanningPoint.X - originPoint.X;
				double dy = myOriginPanningPoint.Y - originPoint.Y;
				myScrollViewer.ScrollToVerticalOffset(myScrollViewer.VerticalOffset - dy);
				myScrollViewer.ScrollToHorizontalOffset(myScrollViewer.HorizontalOffset - dx);
				e.Handled = true;
			}
			else if (myIsDraggingSelectionRect)
			{
				Point curMousePoint = e.GetPosition(myListView);
				UpdateDragSelectionRect(myOrigMouseDownPoint, curMousePoint);
				e.Handled = true;
			}
			else if (myIsLeftMouseButtonDownOnWindow)
			{
				// Here, the user has pressed the left mouse button, but has not yet started to drag.
				//   We need to see if the user has dragged far enough to be considered a drag motion
				//   versus just a left button click.

				Point curMousePoint = e.GetPosition(myListView);

				if (Math.Abs(curMousePoint.X - myOrigMouseDownPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
					 Math.Abs(curMousePoint.Y - myOrigMouseDownPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
				{
					// The user is dragging the mouse far enough so that we should start the drag process

					myIsDraggingSelectionRect = true;
					InitDragSelectionRect(myOrigMouseDownPoint, curMousePoint);
				}
				e.Handled = true;
			}
		}

		private void WindowMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (myIsPanning)
			{
				myListView.Cursor = OpenHand;
				e.Handled = true;
			}
			else
			{
				// A completed rubber-band drag applies its selection. Every left release ends the
				// capture. A simple click with the list itself as source clears the selection
				// again.
				if (e.ChangedButton == MouseButton.Left)
				{
					bool selectionChanged = false;
					// First, see if we need to handle a rubber-banding operation
					if (myIsDraggingSelectionRect)
					{
						// Finish the drag selection rectangle process
						myIsDraggingSelectionRect = false;
						ApplyDragSelectionRect();
						OnSelectionChanged();
						e.Handled = true;
						selectionChanged = true;
					}

					if (myIsLeftMouseButtonDownOnWindow)
					{
						myIsLeftMouseButtonDownOnWindow = false;

						// Release the mouse capture and stop tracking it.
						myListView.ReleaseMouseCapture();
						e.Handled = true;
					}
					if (!selectionChanged && e.OriginalSource is ListBox)
					{
						ClearSelection();
						OnSelectionChanged();
					}
				}
				else if (e.ChangedButton == MouseButton.Middle && e.MiddleButton == MouseButtonState.Released)
				{
					// Ends the temporary middle-button pan. This also clears a toggled panning
					// mode.
					StopPanning();
					e.Handled = true;
				}
			}
		}

		#endregion

		#region ZoomingMouseWheel

		private void WindowMouseWheel(object sender, MouseWheelEventArgs e)
		{
			if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
			{
				Point center = new Point(myScrollViewer.ViewportWidth / 2, myScrollViewer.ViewportHeight / 2);
				myLastCenterPosition = myScrollViewer.TranslatePoint(center, myLogicEditorView);
				myLastMousePosition = Mouse.GetPosition(myLogicEditorView);

				// Each wheel unit adds 1/2400 to the zoom. A standard 120-unit notch adds 0.05, so
				// 1.0 becomes 1.05. The result is clamped to the range 0.5 to 2.5.
				double zoomFactor = Math.Min(Math.Max(myLogicPage.ZoomFactor + e.Delta / 2400.0, 0.5), 2.5);
				myLogicEditorView.LayoutTransform = new ScaleTransform(zoomFactor, zoomFactor);
				myLogicPage.ZoomFactor = zoomFactor;
				e.Handled = true;
			}
		}

		#endregion

		#endregion

	}
}
