/*
 * Holds a logic page's items, port providers and connections, and decides where items may be
 * placed on a fixed 1600 by 1200 canvas. Placement clamps a requested position so the items'
 * bounding box keeps a 10-unit margin, then snaps it to the 10-unit grid. If the box then overlaps
 * a non-dragged item or leaves the margin, a search moves outward in 10-unit steps for a free
 * spot, and LogicPageOutOfSpaceError is raised when none is found. Function block port providers
 * are mirrored into the tree's Children.
 */
using NLog;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.RoutingAlgorithm;
using MeldaRo.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    public class LogicEditorViewModel : ConfigurationItemBase
    {
        /// <summary>
        /// Direction flags for the free-spot search; All is 15, every direction bit, and
        /// BottomRight matches only when both of its bits are set.
        /// </summary>
        [Flags]
        public enum SearchMode
        {
            Left        = 1 << 0,
            Right       = 1 << 1,
            Top         = 1 << 2,
            Bottom      = 1 << 3,

            BottomRight = Bottom | Right,

            All = (1 << 4) - 1,
        }

        private const double MinimumDistanceFromEdge = 10;
        private const double SearchDistanceToInsertNextElement = 10;
        /// <summary>
        /// The search runs rings 1 to 159, which at 10 units each reach up to 1590 units from the
        /// snapped start.
        /// </summary>
        private const Int32 MaxSearchSteps = 16 * 10;

        public const int GridInterval = 10;

        public const double Width = 1600;
        public const double Height = 1200;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        [DisplayCategory(DisplayCategoryAttribute.Categories.Details)]
        [DisplayType(DisplayTypes.Object, 100, ResourceName = "SelectedItems")]
        public ObservableCollectionEx<IConfigurationItemLogic> SelectedItems { get; } = new ObservableCollectionEx<IConfigurationItemLogic>();

        public LogicEditorViewModel()
        {
            ConfigurationItemsLogic = new ObservableCollectionEx<IConfigurationItemLogic>();
            PortProviders = new ObservableCollectionEx<IPortProvider>();
            Connections = new ObservableCollectionEx<IConnection>();

            // Only function blocks join the tree on add, but every removed provider is removed
            // from Children.
            PortProviders.OnUpdateCollection(portProvider =>
            {
                if (portProvider is IConfigurationItemFunctionBlock)
                {
                    Children.Add((ITreeViewItem)portProvider);
                }
            }, portProvider => Children.Remove((ITreeViewItem)portProvider), true);

            ConfigurationItemsDebug = new ObservableCollectionEx<PathNode>();

            var now = DateTime.Now;
            Logger.Info("Constructing Routing last: {0}", (DateTime.Now - now).TotalMilliseconds);
        }

        public ICollectionChanged<IConfigurationItemLogic> ConfigurationItemsLogic { get; private set; }
        public ICollectionChanged<IConnection> Connections { get; private set; }
        public ICollectionChanged<IPortProvider> PortProviders { get; private set; }
        public ICollectionChanged<PathNode> ConfigurationItemsDebug { get; private set; }

        protected static int GetMultipleOfGridInterval(double value)
        {
            // Adds 0.5 before rounding to a multiple of 10: 14 gives 1.45, which rounds to 1, so
            // 10; 15 gives 1.55, which rounds to 2, so 20.
            return (int)Math.Round((value + 0.5) / GridInterval) * GridInterval;
        }

        protected static int GetNextMultipleOfGridInterval(double value)
        {
            var multiple = GetMultipleOfGridInterval(value);

            // A rounded-down result is raised by one interval, e.g. 14 rounds to 10, which is
            // below 14, so 20 is returned.
            if(multiple < value)
                multiple += GridInterval;

            return multiple;
        }

        public Vector GetLegalGridPositionForItems(Vector position, 
            IEnumerable<IConfigurationItemLogic> items, 
            SearchMode mode = SearchMode.All)
        {
            var boundingBox = CalculateBoundingBox(items.OfType<ILogicItemWithSize>());

            // Clamps so the box fits inside the margin: with X 1590 and box width 100, Min gives
            // 1490, Max keeps it, and snapping keeps 1490. With no sized items the box is empty,
            // so only the 10-unit minimum applies.
            double legalX = Math.Max(Math.Min(position.X, Width - boundingBox.Width - MinimumDistanceFromEdge), MinimumDistanceFromEdge);
            double legalY = Math.Max(Math.Min(position.Y, Height - boundingBox.Height - MinimumDistanceFromEdge), MinimumDistanceFromEdge);
            
            var movingVector = new Vector(GetMultipleOfGridInterval(legalX), GetMultipleOfGridInterval(legalY));

            boundingBox = new Rect((Point)movingVector, boundingBox.Size);

            if (IsItemIntersected(boundingBox))
            {
                bool foundInsertPosition = false;

                Vector insertPosition = movingVector;

                // Each candidate offsets the snapped position by steps of 10, so candidates stay
                // on the grid. Once a spot is found, later calls do nothing, and boundingBox keeps
                // the last candidate tried.
                var searchPattern = new Action<int, int>((x, y) =>
                {
                    if (foundInsertPosition)
                        return;

                    boundingBox.X = insertPosition.X + SearchDistanceToInsertNextElement * x;
                    boundingBox.Y = insertPosition.Y + SearchDistanceToInsertNextElement * y;

                    foundInsertPosition = !IsItemIntersected(boundingBox);
                });

                // Ring i first tries the four axis points at distance i in the order bottom,
                // right, left, top, each only if its flag is set.
                for (int i = 1; i < MaxSearchSteps && !foundInsertPosition; i++)
                {
                    if (mode.HasFlag(SearchMode.Bottom))
                    {
                        searchPattern(0, i);
                    }
                    if (mode.HasFlag(SearchMode.Right))
                    {
                        searchPattern(i, 0);
                    }
                    if (mode.HasFlag(SearchMode.Left))
                    {
                        searchPattern(-i, 0);
                    }
                    if (mode.HasFlag(SearchMode.Top))
                    {
                        searchPattern(0, -i);
                    }

                    // With All, j runs from -i to i and covers all four edges of the square ring;
                    // otherwise j runs from 1 to i, and only the bottom and right edges are tried,
                    // when both of those flags are set.
                    for (int j = (mode == SearchMode.All) ? -i : 1; j <= i && !foundInsertPosition; ++j)
                    {
                        if (mode.HasFlag(SearchMode.BottomRight))
                        {
                            searchPattern(j, i);
                            searchPattern(i, j);
                        }
                        if (mode == SearchMode.All)
                        {
                            searchPattern(-i, j);
                            searchPattern(j, -i);
                        }
                    }
                }

                // A candidate counts only if it was found free and lies inside the margin;
                // otherwise LogicPageOutOfSpaceError is raised.
                if (!IsRectInsideTheCanvas(boundingBox) || !foundInsertPosition)
                    MeldaRoError.Throw(ErrorTypes.LogicPageOutOfSpaceError);

                movingVector = (Vector)boundingBox.TopLeft;
            }

            return movingVector;
        }

        public Vector GetLegalGridPositionForItem(Vector position, IConfigurationItemLogic item, SearchMode mode = SearchMode.All)
        {
            return GetLegalGridPositionForItems(position, new[] { item }, mode);
        }
        
        public bool IsItemIntersected(ILogicItemWithSize item, Vector newPosition)
        {
            // Marks the item as dragged during the test so its own box is skipped by the overlap
            // check, then restores the earlier flag.
            var isMoving = item.IsDragged;

            item.IsDragged = true;

            bool isIntersected = IsItemIntersected(new Rect(newPosition.X, newPosition.Y, item.Size.Width, item.Size.Height));

            item.IsDragged = isMoving;

            return isIntersected;
        }

        public static Rect CalculateBoundingBox(ILogicItemWithSize item)
        {
            return new Rect(((IConfigurationItemLogic)item).Position.X, ((IConfigurationItemLogic)item).Position.Y, item.Size.Width, item.Size.Height);
        }

        public static Rect CalculateBoundingBox(IEnumerable<ILogicItemWithSize> items)
        {
            // The sequence is listed once because it is walked twice; an empty sequence yields
            // Rect.Empty.
            var itemList = items.ToList();
            if (!itemList.Any())
                return Rect.Empty;

            double minX = Width;
            double minY = Height;

            foreach (var item in itemList)
            {
                var o = (IConfigurationItemLogic)item;

                minX = Math.Min(o.Position.X, minX);
                minY = Math.Min(o.Position.Y, minY);
            }

            double maxX = 0;
            double maxY = 0;

            // Extents come only from IPortProvider items and are measured from the minimum corner:
            // items at X 100 and 300 with width 50 give X 100 and Width 250.
            foreach (var userControlLogic in itemList.OfType<IPortProvider>())
            {
                maxX = Math.Max(userControlLogic.Position.X + userControlLogic.Size.Width - minX, maxX);
                maxY = Math.Max(userControlLogic.Position.Y + userControlLogic.Size.Height - minY, maxY);
            }

            return new Rect(minX, minY,
                maxX, maxY);
        }

        private bool IsRectInsideTheCanvas(Rect item)
        {
            return item.Left >= MinimumDistanceFromEdge && item.Right <= Width - MinimumDistanceFromEdge &&
                   item.Top >= MinimumDistanceFromEdge && item.Bottom <= Height - MinimumDistanceFromEdge;
        }

        public bool IsItemIntersected(Rect item)
        {
            if (item.IsEmpty)
                return false;

            // Leaving the margin counts as an overlap, so the search treats off-canvas candidates
            // as taken.
            if (!IsRectInsideTheCanvas(item))
                return true;

            // Dragged items are skipped, and each other box is shrunk by 1 on every side, so a box
            // that only touches a neighbour's edge does not count as intersecting.
            var boundingBoxes = from portProvider in PortProviders
                where portProvider.IsDragged == false
                select new Rect(portProvider.Position.X, portProvider.Position.Y,
                    portProvider.Size.Width, portProvider.Size.Height)
                into itemLogic
                select Rect.Inflate(itemLogic, -1, -1);

            bool isIntersected = boundingBoxes.Any(item.IntersectsWith);
            return isIntersected;
        }
        
    }
}
