/*
 * Makes room on a logic page while something is dragged over it. The area the drop would cover is
 * computed, and every port provider that is not being dragged and overlaps it is pushed out in the
 * cheapest of four directions. Each hover first calls OnLeave, which undoes the last undo step
 * when the previous hover moved items, so only moves for the current area stay applied.
 * myItemsWereMoved records whether there is something to undo, and Clear resets it without
 * undoing, which keeps the moves. Nothing happens unless IsActive is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.ObjectRepository;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Tools;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    public sealed class OpenSpaceGenerator : IHoverTarget
    {
        public void OnHover(IDropInfo dropInfo)
        {
            if (IsActive)
            {
                using (UndoManager.Current.CreateDisposableCollection())
                {
                    ProjectDragData projectDragData = dropInfo.Data as ProjectDragData;
                    ILogicItemWithSize logicItem = projectDragData?.ConfigurationItem as ILogicItemWithSize;
                    if (logicItem != null)
                    {
                        // A new item occupies its own size at the drop position computed for that
                        // size.
                        System.Windows.Rect boundingBox = new System.Windows.Rect((System.Windows.Point) LogicPage.GetDropPosition(dropInfo, logicItem.Size), logicItem.Size);
                        GenerateSpaceFor(boundingBox);
                    }

                    IList<LogicPage.LogicItemWithPosition> container = dropInfo.Data as IList<LogicPage.LogicItemWithPosition>;
                    if (container != null)
                    {
                        // The box is the union of each port provider's rectangle, placed with the
                        // same offset rule as a move drop (drop point + offset − 2 in X). Starting
                        // from Rect.Empty means a group with no port providers yields an empty
                        // box.
                        System.Windows.Rect boundingBox = container.Where(item => item.ConfigurationItem is IPortProvider).Aggregate(System.Windows.Rect.Empty,
                            (current, item) => System.Windows.Rect.Union(current, new System.Windows.Rect(dropInfo.DropPosition + item.Position - new System.Windows.Vector(2, 0), item.ConfigurationItem.Size)));
                        GenerateSpaceFor(boundingBox);
                    }
                }
            }
        }

        public void OnLeave()
        {
            if (myItemsWereMoved)
            {
                UndoManager.Current.Undo();
            }
            Clear();
        }

        internal void Clear()
        {
            myItemsWereMoved = false;
        }

        private void GenerateSpaceFor(System.Windows.Rect boundingBox)
        {
            OnLeave();
            if (myLogicPage.IsItemIntersected(boundingBox))
            {
                IEnumerable<IPortProvider> itemsToMove = myLogicPage.PortProviders.Where(portProvider => !portProvider.IsDragged).Where(portProvider => LogicEditorViewModel.CalculateBoundingBox(portProvider).IntersectsWith(boundingBox));
                Dictionary<LogicPage.MoveDirection, MovedItems> directions = new Dictionary<LogicPage.MoveDirection, MovedItems>
                                                                        {
                                                                            {LogicPage.MoveDirection.Left, new MovedItems()},
                                                                            {LogicPage.MoveDirection.Right, new MovedItems()},
                                                                            {LogicPage.MoveDirection.Up, new MovedItems()},
                                                                            {LogicPage.MoveDirection.Down, new MovedItems()},
                                                                        };
                foreach (IPortProvider itemToMove in itemsToMove)
                {
                    // Each value is how far the item must travel in that direction to clear the
                    // box, truncated to an int. Example: X=100, width 50, box Left=120 and
                    // Right=200 give left=30 and right=100, so a horizontal move goes left by 30.
                    int left = (int)(itemToMove.Position.X + itemToMove.Size.Width - boundingBox.Left);
                    int right = (int)(boundingBox.Right - itemToMove.Position.X);
                    int up = (int)(itemToMove.Position.Y + itemToMove.Size.Height - boundingBox.Top);
                    int down = (int)(boundingBox.Bottom - itemToMove.Position.Y);
                    int moveValue;
                    LogicPage.MoveDirection moveDirection;
                    // Ties go to Left, then Right, then Up, then Down.
                    if (left <= right && left <= up && left <= down)
                    {
                        moveValue = left;
                        moveDirection = LogicPage.MoveDirection.Left;
                    }
                    else if (right <= up && right <= down)
                    {
                        moveValue = right;
                        moveDirection = LogicPage.MoveDirection.Right;
                    }
                    else if (up <= down)
                    {
                        moveValue = up;
                        moveDirection = LogicPage.MoveDirection.Up;
                    }
                    else
                    {
                        moveValue = down;
                        moveDirection = LogicPage.MoveDirection.Down;
                    }
                    directions[moveDirection].Items.Add(itemToMove);
                    // A direction's whole group moves by the largest distance found for it, so
                    // every item in that group clears the box.
                    directions[moveDirection].Offset = Math.Max(directions[moveDirection].Offset, moveValue);
                }
                foreach (KeyValuePair<LogicPage.MoveDirection, MovedItems> movedItemsDirection in directions)
                {
                    // The |= keeps the flag true once any direction reports a move, so OnLeave
                    // will undo.
                    myItemsWereMoved |= myLogicPage.MoveItemsOnLogicPage(movedItemsDirection.Value.Items, movedItemsDirection.Key, movedItemsDirection.Value.Offset, true);
                }
            }
        }

        /// <summary>
        /// Collects the items pushed in one direction and the distance by which they all move.
        /// </summary>
        private class MovedItems
        {
            public MovedItems()
            {
                Items = new List<IPortProvider>();
            }

            public List<IPortProvider> Items { get; private set; }

            public int Offset { get; set; }
        }

        private readonly LogicPage myLogicPage;
        private bool myItemsWereMoved;

        internal OpenSpaceGenerator(LogicPage logicPage)
        {
            myLogicPage = logicPage;
        }

        public bool IsActive { get; set; }
    }
}
