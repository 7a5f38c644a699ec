using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.Gui.Tools.DragDrop.Utilities;

namespace MeldaRo.Gui.Tools.DragDrop
{
    /// <summary>
    /// What is dragged from a drag source: the item under the mouse when the button was pressed and where it was grabbed.
    /// </summary>
    internal sealed class DragInfo : IDragInfo
    {
        public DragInfo(UIElement visualSource, MouseButtonEventArgs e)
        {
            VisualSource = visualSource;
            DragStartPosition = e.GetPosition(visualSource);
            DragAdornerOrientation = DragDrop.GetDragAdornerOrientation(visualSource);

            object sourceItem = null;
            var itemsControl = visualSource as ItemsControl;
            if (itemsControl != null && e.OriginalSource is DependencyObject)
            {
                var container = ((DependencyObject)e.OriginalSource).GetFrameworkElement().GetItemContainer(itemsControl);
                if (container != null)
                {
                    VisualSourceItem = container;
                    sourceItem = ItemsControl.ItemsControlFromItemContainer(container).ItemContainerGenerator.ItemFromContainer(container);
                }
            }
            else
            {
                VisualSourceItem = visualSource;
                sourceItem = (visualSource as FrameworkElement)?.DataContext;
            }

            SourceItem = sourceItem;
            var listBox = itemsControl as ListBox;
            if (listBox != null && listBox.SelectionMode != SelectionMode.Single && listBox.SelectedItems.Contains(sourceItem))
            {
                SourceItems = listBox.SelectedItems.Cast<object>().ToList();
            }
            else
            {
                SourceItems = sourceItem != null ? new[] { sourceItem } : new object[0];
            }
            DragAdornerPosition = VisualSourceItem != null ? e.GetPosition(VisualSourceItem) : DragStartPosition;
        }

        public object Data { get; set; }

        public DragDropEffects Effects { get; set; }

        public Point DragStartPosition { get; private set; }

        public Point DragAdornerPosition { get; private set; }

        public AdornerOrientation DragAdornerOrientation { get; set; }

        public object SourceItem { get; private set; }

        public IEnumerable SourceItems { get; private set; }

        public UIElement VisualSource { get; set; }

        public UIElement VisualSourceItem { get; private set; }
    }
}
