/*
 * Implements the clipboard, delete, align and group commands of a logic page, working on that
 * page's current selection. Copy, cut and paste share one static clipboard list across every
 * handler instance. Copy fills it with clones, cut fills it with the removed objects themselves,
 * and paste puts those objects on the page and then re-clones them into the clipboard for the next
 * paste. Copy and paste both filter the selection so that a connection goes along only when both
 * of its port providers do. Each change to the page runs inside one undo collection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    public class LogicPageCommandHandler
    {
        /// <summary>
        /// The page whose selection every command reads and whose items it adds, removes or moves.
        /// </summary>
        private readonly LogicPage myLogicPage;

        internal LogicPageCommandHandler(LogicPage logicPage)
        {
            myLogicPage = logicPage;
        }

        /// <summary>
        /// Static, so something copied on one page can be pasted on another. After a paste it holds
        /// fresh clones, never the objects that were just placed on a page.
        /// </summary>
        private static IList<IConfigurationItemLogic> copyItems = new List<IConfigurationItemLogic>();

        /// <summary>
        /// Clears the copy actions clipboard.
        /// </summary>
        public static void ClearClipboard()
        {
            copyItems.Clear();
        }

        /// <summary>
        /// Aligns the selected items in a given direction.
        /// </summary>
        /// <param name="direction">The direction to align the items</param>
        public void AlignSelectedItemsExecuted(LogicPage.MoveDirection direction)
        {
            myLogicPage.AlignSelectedItems(GetSelectedItems(), direction);
        }

        /// <summary>
        /// Only sized logic items are counted, so a selection of one block plus its connections
        /// still gives false.
        /// </summary>
        public bool AreMultipleItemsSelected()
        {
            return GetSelectedItems().Count() > 1;
        }

        /// <summary>
        /// Returns, whether the "delete" command can be executed.
        /// </summary>
        /// <param name="itemToDelete">The item to delete (in most cases this parameter is <c>null</c> and only
        /// specific item types are to be deleted.</param>
        /// <returns><c>true</c>, if at least one element is selected and it is possible to delete them, or an item
        /// to delete is provided.</returns>
        public bool CanDeleteExecute(ITreeViewItem itemToDelete)
        {
            // Library nodes are always reported deletable, and factory nodes decide for
            // themselves. Any other argument, including null, falls back to the page selection,
            // where connections count too, and the station's logic must be editable.
            if (itemToDelete is IItemFactoryLibrary)
            {
                return true;
            }

            IItemFactory factory = itemToDelete as IItemFactory;
            if (factory != null)
            {
                return factory.CanRemoveFactory();
            }

            return myLogicPage.Station.Logic.IsEditable && myLogicPage.SelectedItems.Any();
        }

        public void CheckCanBeGrouped()
        {
            // Runs the group-page check on the same subset GroupExecuted would group: sized items
            // that pass the group check, without their connections.
            GroupLogicPage.CanCreateGroupLogicPage(GetItemsThatCanBeGrouped(myLogicPage.SelectedItems).OfType<ILogicItemWithSize>().ToList());
        }

        public void CopyExecuted()
        {
            // Copy clones the items at once, so later edits to the originals do not change what
            // gets pasted.
            copyItems = Copy(myLogicPage.SelectedItems.ToList());
        }

        public void CutExecuted()
        {
            // save the function block configuration before cutting it out
            foreach (CustomFunctionBlock functionBlock in myLogicPage.SelectedItems.OfType<CustomFunctionBlock>())
            {
                // Saved first because the cut objects themselves, not clones, are stored in the
                // clipboard and later pasted.
                functionBlock.SaveTemplateConfiguration();
            }
            // Unlike copy, every sized item is kept whether or not it can be cloned. Connections
            // are kept only when both ends are selected.
            copyItems = GetItemsThatCanBeMoved(myLogicPage.SelectedItems.ToList());
            // The clipboard list is taken before removal, since removing items may change
            // SelectedItems.
            myLogicPage.RemoveConfigurationItemLogics(myLogicPage.SelectedItems);
        }

        /// <summary>
        /// Deletes the selected items (or an item provided to delete).
        /// </summary>
        /// <param name="itemToDelete">The configuration item to delete. Might be <c>null</c> for deletion of selected items.</param>
        public void DeleteExecuted(ITreeViewItem itemToDelete)
        {
            IItemFactoryLibrary library = itemToDelete as IItemFactoryLibrary;
            IItemFactory factory = itemToDelete as IItemFactory;

            if (library != null)
            {
                Project.CurrentProject.ProjectLibraries.RemoveLibrary(library);
            }
            else if (factory != null)
            {
                factory.RemoveFactory(true);
            }
            else if (myLogicPage.SelectedItems.Any())
            {
                // With automatic hardware generation on, hardware items whose factory is a
                // ConfigurationItemLogicFactory with exactly one port provider are collected,
                // skipping fixed hardware items. That single provider is this page item, so the
                // factory behind it is removed as well.
                IEnumerable<HardwareItemLogic> items = null;
                if (Project.CurrentProject.CurrentStation.AutomaticHardwareGenerationEnabled)
                {
                    items = myLogicPage.SelectedItems.OfType<HardwareItemLogic>()
                        .Where(item => item.Factory is ConfigurationItemLogicFactory
                                       && (item.Factory as ConfigurationItemLogicFactory).ConfigurationItemPortProviders?.Count == 1)
                        ?.Where(filteredItem => !(filteredItem is HardwareItemFixed)).ToList();
                }

                // Removing the page items and their hardware factories forms a single undo step.
                using (UndoManager.Current.CreateDisposableCollection())
                {
                    // remove selected items
                    myLogicPage.RemoveConfigurationItemLogics(myLogicPage.SelectedItems);

                    // remove connected hardware items
                    if (items != null)
                    {
                        foreach (HardwareItemLogic logic in items)
                        {
                            Project.CurrentProject.RemoveItem(logic.Factory);
                        }
                    }
                }
            }

            // refresh current configuration item to get the updated selection highlighting
            Project.CurrentProject.CurrentConfigurationItem = myLogicPage;
        }

        public void GroupExecuted(string functionBlockName)
        {
            // Selected items that fail the group check are reported after the group is built from
            // the rest. Connections are left out of that report, because one that does not join
            // two groupable items is simply not taken along.
            IList<IConfigurationItemLogic> itemsToBeGrouped = GetItemsThatCanBeGrouped(myLogicPage.SelectedItems);
            List<IConfigurationItemLogic> notGroupableItems =
                myLogicPage.SelectedItems.Except(itemsToBeGrouped).Where(item => !(item is IConfigurationItemConnection)).ToList();

            List<ILogicItemWithSize> groupableItems = itemsToBeGrouped.OfType<ILogicItemWithSize>().ToList();
            GroupLogicPage.CanCreateGroupLogicPage(groupableItems);

            using (UndoManager.Current.CreateDisposableCollection())
            {
                // The object initializer sets TagName on the new page's existing FunctionBlock
                // instead of replacing that block.
                var logic = new GroupLogicPage(groupableItems) { FunctionBlock = { TagName = functionBlockName } };
                logic.AddLogicPage();
            }

            if (notGroupableItems.Any())
            {
                MeldaRoError.Throw(ErrorTypes.GroupingErrorText,
                    string.Join("\n", notGroupableItems.Select(item => item.Name)));
            }
        }

        /// <summary>
        /// Returns whether any item is selected or not.
        /// </summary>
        public bool IsItemSelected()
        {
            // Like AreMultipleItemsSelected, this ignores connections, so selecting only a
            // connection gives false.
            return GetSelectedItems().Count() != 0;
        }

        public bool PasteCanExecute()
        {
            // An empty list after a cut of nothing, or after ClearClipboard, disables paste.
            return copyItems != null && copyItems.Count != 0;
        }

        public void PasteExecuted(Vector position, bool relative)
        {
            // The current clipboard objects are the ones placed on the page. Re-cloning them at
            // once lets the next paste create independent objects.
            IList<IConfigurationItemLogic> itemsToPaste = copyItems.ToList();
            copyItems = Copy(copyItems);

            Rect boundings = LogicEditorViewModel.CalculateBoundingBox(itemsToPaste.OfType<ILogicItemWithSize>());

            Vector offset = new Vector();
            // The offset stays zero, keeping the original positions, unless a relative paste is
            // asked for or the copied area overlaps existing items. Then the bounding box's
            // top-left moves to a legal grid position near the target. With top-left (100,40) and
            // legal point (300,200), the offset is (200,160), so an item at (120,60) is aimed at
            // (320,220).
            if (relative || myLogicPage.IsItemIntersected(boundings)) // paste elements relative to the copied ones
            {
                offset = myLogicPage.GetLegalGridPositionForItems(position, itemsToPaste, LogicEditorViewModel.SearchMode.All) -
                         (Vector)boundings.TopLeft;
            }

            MeldaRoErrorCollection errors = new MeldaRoErrorCollection();
            List<IConfigurationItemPortProvider> userHardwareItems = new List<IConfigurationItemPortProvider>();
            var itemsToSelect = new List<IConfigurationItemPortProvider>();

            using (UndoManager.Current.CreateDisposableCollection())
            {
                foreach (IConfigurationItemLogic item in itemsToPaste)
                {
                    IPortProvider portProvider = item as IPortProvider;
                    if (portProvider != null)
                    {
                        // An item refused here is neither placed nor selected. It is remembered so
                        // that connections touching it are skipped further down.
                        MeldaRoError error = portProvider.CanAddToLogicPage(myLogicPage.IsGroup, true);
                        if (error == null)
                        {
                            // Each item is snapped again on its own, because the shared offset
                            // alone can still land it on an occupied cell.
                            Vector itemlegalPosition = myLogicPage.GetLegalGridPositionForItem(item.Position + offset, portProvider, LogicEditorViewModel.SearchMode.All);
                            LogicPage.SetPortProviderPosition(portProvider, itemlegalPosition);
                            myLogicPage.AddPortProvider(portProvider);
                            itemsToSelect.Add(portProvider);
                        }
                        else
                        {
                            errors.Add(error);
                            userHardwareItems.Add(portProvider);
                        }
                    }

                    Note note = item as Note;
                    if (note != null)
                    {
                        var notePosition = item.Position + offset;
                        // Avoid placing two notes at the same position.
                        while (myLogicPage.ConfigurationItemsLogic.OfType<Note>().Any(n => n.Position == notePosition))
                        {
                            notePosition += new Vector(10, 10);
                        }

                        LogicPage.SetPortProviderPosition(note, notePosition);
                        myLogicPage.AddNote(note);
                    }

                    IConnection connection = item as IConnection;
                    // This works because Copy and GetItemsThatCanBeMoved list every sized item
                    // before any connection. By the time a connection comes up, all refused
                    // providers are already in userHardwareItems.
                    if (connection != null && !userHardwareItems.Contains(connection.Sink.PortProvider) && !userHardwareItems.Contains(connection.Source.PortProvider))
                    {
                        myLogicPage.AddConnection(connection.Sink, connection.Source);
                    }
                }
            }

            //Refresh current configuration item to get the updated selection highlighting
            Project.CurrentProject.CurrentConfigurationItem = myLogicPage;

            // The new selection holds only the pasted port providers. Notes and connections are
            // not selected.
            myLogicPage.SelectedItems.Clear();

            foreach (IConfigurationItemLogic logicPortProvider in itemsToSelect.OfType<IConfigurationItemLogic>())
            {
                myLogicPage.SelectedItems.Add(logicPortProvider);
            }

            // The collected errors appear only when at least one item was refused.
            if (userHardwareItems.Any())
            {
                errors.Show();
            }
        }

        /// <param name="logicItems">Copies standard elements, function blocks and connections.</param>
        private IList<IConfigurationItemLogic> Copy(IList<IConfigurationItemLogic> logicItems)
        {
            // Only cloneable sized items and the connections between them are copied, so the
            // lookup below always finds both ends.
            IList<IConfigurationItemLogic> copyItemsThatCanBeCopied = GetItemsThatCanBeCopied(logicItems);
            // The copies are made aside from the project's undo list: only their paste records a step.
            UndoManager undoManager = UndoManager.Current;
            UndoManager.Current = new UndoManager();

            List<IConfigurationItemLogic> copies = new List<IConfigurationItemLogic>();
            // Maps each original port provider to its clone, so copied connections can be rewired
            // between the clones.
            Dictionary<IPortProvider, IPortProvider> sourceToCopy = new Dictionary<IPortProvider, IPortProvider>();

            // copy port provider items
            foreach (ILogicItemWithSize logicItem in copyItemsThatCanBeCopied.OfType<ILogicItemWithSize>())
            {
                ILogicItemWithSize copy = logicItem.Clone();
                copies.Add(copy);

                IPortProvider sourceProvider = logicItem as IPortProvider;
                if (sourceProvider != null)
                {
                    sourceToCopy.Add(sourceProvider, (IPortProvider)copy);
                }
            }

            // copy connections
            foreach (IConnection connection in copyItemsThatCanBeCopied.OfType<IConnection>())
            {
                // A connection is rebuilt by position. If the source port is output 2 of the
                // original, the new connection uses output 2 of the clone, and the same goes for
                // the sink's inputs. This relies on a clone having the same port layout as its
                // original.
                IPortProvider sourceProvider = (IPortProvider)connection.Source.PortProvider;
                IPortProvider sinkProvider = (IPortProvider)connection.Sink.PortProvider;

                // search for index
                int sourceIndex = sourceProvider.Outputs.IndexOf(connection.Source);
                int sinkIndex = sinkProvider.Inputs.IndexOf(connection.Sink);

                // create new connection, between the clones
                copies.Add(new PortConnection(sourceToCopy[sourceProvider].Outputs[sourceIndex],
                        sourceToCopy[sinkProvider].Inputs[sinkIndex]));
            }
            UndoManager.Current = undoManager;
            return copies;
        }

        private IList<IConnection> GetConnectionsThatCanBeMoved(IEnumerable<IConnection> connections, IList<ILogicItemWithSize> logicItems)
        {
            // A connection passes only when both its source and sink providers are in the given
            // item list.
            return connections.Where(connection => logicItems.Contains((IPortProvider)connection.Source.PortProvider) && logicItems.Contains((IPortProvider)connection.Sink.PortProvider)).ToList();
        }

        private IList<IConfigurationItemLogic> GetItemsThatCanBeCopied(IList<IConfigurationItemLogic> logicItems)
        {
            List<IConfigurationItemLogic> itemsThatCanBeMoved = new List<IConfigurationItemLogic>();

            // Items that report they cannot be cloned are dropped here, and with them any
            // connection attached to them.
            List<ILogicItemWithSize> items = logicItems.OfType<ILogicItemWithSize>().Where(item => item.CanBeCloned()).ToList();
            itemsThatCanBeMoved.AddRange(items);
            itemsThatCanBeMoved.AddRange(GetConnectionsThatCanBeMoved(logicItems.OfType<IConnection>(), items));

            return itemsThatCanBeMoved;
        }

        private IList<IConfigurationItemLogic> GetItemsThatCanBeGrouped(IList<IConfigurationItemLogic> itemCollection)
        {
            List<IConfigurationItemLogic> itemsThatCanBeGrouped = new List<IConfigurationItemLogic>();
            // A null result from CanAddToLogicPage means no error, so the item may go into a group
            // page.
            itemsThatCanBeGrouped.AddRange(
                itemCollection
                    .OfType<ILogicItemWithSize>().Where(item => item.CanAddToLogicPage(isGroupLogicPage: true, isAdded: false) == null).ToList());
            itemsThatCanBeGrouped.AddRange(itemCollection.OfType<IConnection>()
                .Where(
                    connection =>
                        itemsThatCanBeGrouped.Contains((IConfigurationItemLogic)connection.Sink.PortProvider) &&
                        itemsThatCanBeGrouped.Contains((IConfigurationItemLogic)connection.Source.PortProvider)));
            return itemsThatCanBeGrouped;
        }

        private IList<IConfigurationItemLogic> GetItemsThatCanBeMoved(IList<IConfigurationItemLogic> logicItems)
        {
            List<IConfigurationItemLogic> itemsThatCanBeMoved = new List<IConfigurationItemLogic>();

            // Cut takes every sized item, with no clone check, since the originals themselves are
            // moved.
            List<ILogicItemWithSize> items = logicItems.OfType<ILogicItemWithSize>().ToList();
            itemsThatCanBeMoved.AddRange(items);
            itemsThatCanBeMoved.AddRange(GetConnectionsThatCanBeMoved(logicItems.OfType<IConnection>(), items));

            return itemsThatCanBeMoved;
        }

        private IEnumerable<ILogicItemWithSize> GetSelectedItems()
        {
            // Connections and other non-sized selected items are filtered out, so the align and
            // count helpers see only placeable items.
            return myLogicPage.SelectedItems.OfType<ILogicItemWithSize>();
        }
    }
}
