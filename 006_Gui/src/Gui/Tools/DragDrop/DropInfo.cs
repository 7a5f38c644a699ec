using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.Gui.Tools.DragDrop.Utilities;

namespace MeldaRo.Gui.Tools.DragDrop
{
    /// <summary>
    /// Where data is dragged over or dropped: the target element, the item under the mouse and the insert index.
    /// </summary>
    internal sealed class DropInfo : IDropInfo
    {
        public DropInfo(UIElement visualTarget, DragEventArgs e, IDragInfo dragInfo)
        {
            Data = e.Data.GetDataPresent(DragDrop.DataFormat) ? e.Data.GetData(DragDrop.DataFormat) : null;
            DragInfo = dragInfo;
            VisualTarget = visualTarget;
            DropPosition = e.GetPosition(visualTarget);

            var itemsControl = visualTarget as ItemsControl;
            if (itemsControl == null)
            {
                TargetItem = (visualTarget as FrameworkElement)?.DataContext;
                return;
            }

            InsertIndex = itemsControl.Items.Count;
            var container = (e.OriginalSource as DependencyObject).GetFrameworkElement().GetItemContainer(itemsControl);
            if (container != null)
            {
                var owner = ItemsControl.ItemsControlFromItemContainer(container);
                TargetItem = owner.ItemContainerGenerator.ItemFromContainer(container);
                VisualTargetItem = container;
                InsertIndex = owner.ItemContainerGenerator.IndexFromContainer(container);

                var position = e.GetPosition(container);
                var panel = VisualTreeHelper.GetParent(container);
                IsHorizontal = (panel as StackPanel)?.Orientation == Orientation.Horizontal ||
                               (panel as VirtualizingStackPanel)?.Orientation == Orientation.Horizontal ||
                               (panel as WrapPanel)?.Orientation == Orientation.Horizontal;
                if (IsHorizontal ? position.X > container.ActualWidth / 2 : position.Y > container.ActualHeight / 2)
                {
                    InsertIndex++;
                }
            }
        }

        public object Data { get; private set; }

        public IDragInfo DragInfo { get; private set; }

        public Point DropPosition { get; set; }

        public Type DropTargetAdorner { get; set; }

        public DragDropEffects Effects { get; set; }

        public int InsertIndex { get; set; }

        /// <summary>The items of the target are laid out from left to right.</summary>
        public bool IsHorizontal { get; private set; }

        public object TargetItem { get; private set; }

        public UIElement VisualTarget { get; set; }

        public FrameworkElement VisualTargetItem { get; private set; }
    }
}
