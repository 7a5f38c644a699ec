/*
 * Handles drag and drop on a logic page. It decides which effects a drag may show, places
 * configuration items dropped from outside, repositions items dragged within the page, reconnects
 * a dragged port and moves dragged connections. DraggedOver only sets effects and adorners, and
 * only while the station logic is editable. Dropped does the changes inside a disposable undo
 * collection from UndoManager.Current. StartDrag stores the selected logic items with their
 * offsets as the drag data and flags them as dragged, and the Dropped methods clear those flags
 * again. All placement and connection work goes through the LogicPage given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using NLog;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.ObjectRepository;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    [SuppressMessage("ReSharper", "PossibleMultipleEnumeration")]
    public class LogicPageDragDrop : IDropTarget, IDragSource
    {
        /// <summary>
        /// Several checks can match one drag, and a later match overwrites Effects set by an
        /// earlier one. When nothing matches, Effects keeps the value it came in with.
        /// </summary>
        public void DraggedOver(IDropInfo dropInfo)
        {
            if (myLogicPage.Station.Logic.IsEditable)
            {
                ProjectDragData projectDragData = dropInfo.Data as ProjectDragData;
                if (projectDragData != null)
                {
                    // Logic items, single IOs and IO containers from the project tree may all be
                    // dropped.
                    if (projectDragData.ConfigurationItem is IConfigurationItemLogic)
                    {
                        dropInfo.Effects = DragDropEffects.All;
                    }
                    if (projectDragData.ConfigurationItem is IConfigurationItemIo || projectDragData.ConfigurationItem is IConfigurationItemIoContainer)
                    {
                        dropInfo.Effects = DragDropEffects.All;
                    }
                }
                if (dropInfo.Data is IEnumerable<LogicPage.LogicItemWithPosition>)
                {
                    dropInfo.Effects = DragDropEffects.Move;
                }
                // A port passed as the drop data gets the line adorner but no effect, so it cannot
                // be dropped here; Type.GetType yields null if that type cannot be resolved.
                if (dropInfo.Data is IConfigurationItemPort)
                {
                    dropInfo.DropTargetAdorner = Type.GetType("MeldaRo.Gui.Tools.DragDrop.DropTargetLineAdorner, Gui");
                    dropInfo.Effects = DragDropEffects.None;
                }
                // DragInfo may be null, hence the null-conditional access. The highlight set here
                // is switched off again in both Dropped methods.
                var dragDropConnection = dropInfo.DragInfo?.Data as PortBase.DragOverConnection;
                if (dragDropConnection != null)
                {
                    dropInfo.DropTargetAdorner = Type.GetType("MeldaRo.Gui.Tools.DragDrop.DropTargetLineAdorner, Gui");
                    dragDropConnection.Port.Highlight = true;
                    dropInfo.Effects = DragDropEffects.Move;
                }

                List<PortConnection.PortConnectionData> connectionData = dropInfo.Data as List<PortConnection.PortConnectionData>;
                if (connectionData != null)
                {
                    // Move is offered only if every dragged connection accepts the current
                    // position. All on an empty list is true, so an empty list still offers Move.
                    dropInfo.Effects = connectionData.All(data => data.Connection.DragOver(dropInfo.DropPosition, data)) ? DragDropEffects.Move : DragDropEffects.None;
                }

                PortAdorner slider = dropInfo.Data as PortAdorner;
                if (slider != null && dropInfo.DragInfo != null)
                {
                    // The adorner is positioned from the current drop point relative to where the
                    // drag began.
                    slider.SetDropPosition(dropInfo.DropPosition, dropInfo.DragInfo.DragStartPosition);
                    dropInfo.Effects = DragDropEffects.Move;
                }
            }
        }

        public void Dropped(IDropInfo dropInfo)
        {
            myLogicPage.OnHoverHandler.Clear();
            using (UndoManager.Current.CreateDisposableCollection())
            {
                ProjectDragData projectDragData = dropInfo.Data as ProjectDragData;
                if (projectDragData != null)
                {
                    using (projectDragData)
                    {
                        IList<ILogicItemWithSize> logicItems = null;
                        var iConfigurationItemIoContainer = projectDragData.ConfigurationItem as IConfigurationItemIoContainer;
                        if (iConfigurationItemIoContainer != null)
                        {
                            // A container not yet bound to a hardware module is added to the
                            // station first, using the module and container from the drag
                            // parameters. If adding fails, or still leaves no module, a warning is
                            // logged and the return leaves both using blocks, so nothing is
                            // placed.
                            if (iConfigurationItemIoContainer.ConfigurationItemHardwareModule == null)
                            {
                                var containerData = projectDragData.Parameters as ConfigurationItemIoHardwareContainer.ConfigurationItemContainerDragData;
                                if (!myLogicPage.Station.AddItemIo(iConfigurationItemIoContainer, containerData?.ConfigurationItemHardwareModule, containerData?.Container) || iConfigurationItemIoContainer.ConfigurationItemHardwareModule == null)
                                {
                                    Logger.Warn("Addind the item {0} to the Module {1} failed.", iConfigurationItemIoContainer.Name, containerData?.ConfigurationItemHardwareModule.Name);
                                    return;
                                }
                            }

                            // For the IO whose port started the drag, the configuration item
                            // already in the drag data is placed instead of a fresh
                            // NewInstance(true).
                            PortBase.DragOverConnection ioData = dropInfo.DragInfo.Data as PortBase.DragOverConnection;
                            // With no hardware port providers, logicItems stays null and a
                            // container that is itself an ILogicItemWithSize is placed by the
                            // single-item case below.
                            if (iConfigurationItemIoContainer.HardwarePortProviders.FirstOrDefault() != null)
                            {
                                logicItems = new List<ILogicItemWithSize>();
                                foreach (IConfigurationItemIo io in iConfigurationItemIoContainer.HardwarePortProviders)
                                {
                                    if (ioData != null && ioData.ConfigurationItemIo == io)
                                    {
                                        logicItems.Add((ILogicItemWithSize) ioData.ConfigurationItem);
                                    }
                                    else
                                    {
                                        logicItems.Add((ILogicItemWithSize) io.NewInstance(true));
                                    }
                                }
                            }
                        }
                        if (logicItems == null && projectDragData.ConfigurationItem is ILogicItemWithSize)
                        {
                            logicItems = new List<ILogicItemWithSize> {(ILogicItemWithSize) projectDragData.ConfigurationItem};
                        }
                        if (logicItems != null)
                        {
                            // List.Remove takes out only the first null entry.
                            logicItems.Remove(null);
                            if (logicItems.Any())
                            {
                                // Items are stacked as one column whose width is the first item's
                                // width and whose height is the sum of all heights. Example:
                                // heights 40, 40 and 60 with first width 100 give a 100×140 group;
                                // its items start at drop Y, Y+40 and Y+80.
                                Size groupSize = new Size(logicItems.First().Size.Width, logicItems.Sum(item => item.Size.Height));
                                Vector newPosition = LogicPage.GetDropPosition(dropInfo, groupSize);
                                foreach (ILogicItemWithSize logicItem in logicItems)
                                {
                                    AddLogicItemToPosition(logicItem, newPosition);
                                    newPosition += new Vector(0, logicItem.Size.Height);
                                }
                                dropInfo.Effects = DragDropEffects.All;
                            }
                        }
                    }
                }
                if (dropInfo.DragInfo != null)
                {
                    // These are items moved within the page, with offsets recorded by StartDrag.
                    // Connections inside the group are flagged as dragged only for the duration of
                    // the repositioning.
                    IList<LogicPage.LogicItemWithPosition> logicItemWithPositions = dropInfo.DragInfo.Data as IList<LogicPage.LogicItemWithPosition>;
                    if (logicItemWithPositions != null)
                    {
                        GroupConnections groupConnection = new GroupConnections(logicItemWithPositions.Select(item => item.ConfigurationItem));
                        groupConnection.Connections.ForEach(connection => { connection.IsDragged = true; });
                        Dictionary<ILogicItemWithSize, Vector> logicItemsWithPosition = new Dictionary<ILogicItemWithSize, Vector>();
                        foreach (LogicPage.LogicItemWithPosition logicItemWithPosition in logicItemWithPositions)
                        {
                            ILogicItemWithSize logicItem = logicItemWithPosition.ConfigurationItem;
                            // New position = drop point + stored offset − 2 in X, then snapped to
                            // a legal grid position. Example: drop (300,200) with offset (−10,−5)
                            // gives (288,195) before snapping.
                            Vector position = (Vector) dropInfo.DropPosition + logicItemWithPosition.Position - new Vector(2, 0);
                            position = myLogicPage.GetLegalGridPositionForItem(position, logicItem, LogicEditorViewModel.SearchMode.All);
                            // The position is recorded before SetPortProviderPosition moves the
                            // item, so CalculateConnections receives the old positions.
                            // Dictionary.Add throws if the same item appears twice in the list.
                            logicItemsWithPosition.Add(logicItem, logicItem.Position);
                            LogicPage.SetPortProviderPosition(logicItem, position);
                            logicItemWithPosition.ConfigurationItem.IsDragged = false;
                        }
                        LogicPage.CalculateConnections(logicItemsWithPosition);
                        groupConnection.Connections.ForEach(connection => { connection.IsDragged = false; });
                        dropInfo.Effects = DragDropEffects.All;
                    }

                    // A single item dragged by its port is placed at the drop point plus its
                    // offset, if one was recorded. Routing is then recalculated for all
                    // connections on its ports before the new connection between its port and the
                    // dragged-from port is added.
                    PortBase.DragOverConnection portData = dropInfo.DragInfo.Data as PortBase.DragOverConnection;
                    if (portData != null)
                    {
                        portData.Port.Highlight = false;
                        ILogicConfigurationItemHardware item = portData.ConfigurationItem;
                        if (portData.Position.HasValue)
                        {
                            Vector position = myLogicPage.GetLegalGridPositionForItem((Vector) (dropInfo.DropPosition + portData.Position.Value - new Vector(2, 0)), item, LogicEditorViewModel.SearchMode.All);
                            LogicPage.SetPortProviderPosition(item, position);
                        }

                        if (item != null)
                        {
                            LogicPage.CalculateRoutingFor(item.Ports.SelectMany(port => port.Connections));
                            myLogicPage.AddConnection(item.Port, portData.Port);
                        }
                        dropInfo.Effects = DragDropEffects.All;
                    }
                }
                List<PortConnection.PortConnectionData> connectionData = dropInfo.Data as List<PortConnection.PortConnectionData>;
                if (connectionData != null)
                {
                    // Every connection is merged against the full set and has its route released
                    // before any Drop call, so no Drop sees a partly updated set.
                    List<PortConnection> connections = connectionData.Select(c => c.Connection).ToList();
                    foreach (PortConnection connection in connections)
                    {
                        connection.MergeConnections(connections);
                        connection.ReleaseRoute();
                    }
                    foreach (PortConnection.PortConnectionData oldConnectionData in connectionData)
                    {
                        oldConnectionData.Connection.Drop(oldConnectionData);
                    }
                    foreach (PortConnection.PortConnectionData data in connectionData)
                    {
                        // Removing before adding leaves each dropped connection in the selection
                        // once, whether or not it was already selected.
                        myLogicPage.SelectedItems.Remove(data.Connection);
                        myLogicPage.SelectedItems.Add(data.Connection);
                    }
                }
            }
        }

        /// <summary>
        /// Ends the drag on the source side by clearing the dragged flags set in StartDrag and the
        /// port highlight set in DraggedOver.
        /// </summary>
        public void Dropped(IDragInfo dragInfo)
        {
            List<LogicPage.LogicItemWithPosition> logicItemWithPositions = dragInfo.Data as List<LogicPage.LogicItemWithPosition>;
            if (logicItemWithPositions != null)
            {
                foreach (LogicPage.LogicItemWithPosition logicItemWithPosition in logicItemWithPositions)
                {
                    logicItemWithPosition.ConfigurationItem.IsDragged = false;
                }
            }
            PortBase.DragOverConnection portData = dragInfo.Data as PortBase.DragOverConnection;
            if (portData != null)
            {
                portData.ConfigurationItem.IsDragged = false;
                portData.Port.Highlight = false;
            }
        }

        public void StartDrag(IDragInfo dragInfo)
        {
            StationLogic stationLogic = myLogicPage.Station.Logic;
            // Nothing can be dragged while editing is off or the page is in panning mode.
            if (stationLogic.IsEditable && !stationLogic.PanningMode)
            {
                List<LogicPage.LogicItemWithPosition> positions = new List<LogicPage.LogicItemWithPosition>(); 
                foreach (object item in dragInfo.SourceItems)
                {
                    ILogicItemWithSize logicItem = item as ILogicItemWithSize;
                    if (logicItem != null)
                    {
                        // The point is the origin minus the adorner position. Translating it from
                        // the item's control into VisualSourceItem coordinates gives the item's
                        // offset from the cursor, which Dropped adds back to the drop point.
                        // Example: an adorner at (10,5) gives (−10,−5).
                        Point mousePosition = new Point();
                        {
                            mousePosition -= (Vector)dragInfo.DragAdornerPosition;
                        }
                        positions.Add(new LogicPage.LogicItemWithPosition(logicItem, (Vector) logicItem.Control.TranslatePoint(mousePosition, dragInfo.VisualSourceItem)));
                        logicItem.IsDragged = true;
                    }
                }
                // Drag data and effects are set only when at least one logic item was found;
                // otherwise the drag info is left unchanged.
                if (positions.Count != 0)
                {
                    dragInfo.Data = positions;
                    dragInfo.Effects = DragDropEffects.Move;
                }
            }
        }
        
        /// <summary>
        /// Rounds the position to whole units. Port providers are then snapped to a legal grid
        /// position and added to the page if possible, and notes are added as notes. A MeldaRoError
        /// is shown and not rethrown, so the drop loop continues with the remaining items.
        /// </summary>
        private void AddLogicItemToPosition(ILogicItemWithSize logicItem, Vector position)
        {
            logicItem.Position = new Vector(Math.Round(position.X), Math.Round(position.Y));
            try
            {
                var portProvider = logicItem as IPortProvider;
                if (portProvider != null)
                {
                    portProvider.Position = myLogicPage.GetLegalGridPositionForItem(portProvider.Position, portProvider, LogicEditorViewModel.SearchMode.All);
                    myLogicPage.AddPortProviderIfPortProviderCanBeAdded(portProvider);
                }

                var noteItem = logicItem as Note;
                if (noteItem != null)
                {
                    myLogicPage.AddNote(noteItem);
                }
            }
            catch (MeldaRoError pe)
            {
                pe.Show();
            }
        }
        private readonly LogicPage myLogicPage;
        internal LogicPageDragDrop(LogicPage logicPage)
        {
            myLogicPage = logicPage;
        }
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
