using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MeldaRo.Gui.Tools.DragDrop
{
    /// <summary>
    /// Draws a line where the dragged item would be inserted between the items of the target.
    /// </summary>
    public sealed class DropTargetInsertionAdorner : DropTargetAdorner
    {
        public DropTargetInsertionAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var itemsControl = DropInfo?.VisualTarget as ItemsControl;
            if (itemsControl == null || itemsControl.Items.Count == 0)
            {
                return;
            }

            var atEnd = DropInfo.InsertIndex >= itemsControl.Items.Count;
            var index = atEnd ? itemsControl.Items.Count - 1 : DropInfo.InsertIndex;
            var container = itemsControl.ItemContainerGenerator.ContainerFromIndex(index) as UIElement;
            if (container == null)
            {
                return;
            }

            var bounds = new Rect(container.TranslatePoint(new Point(), AdornedElement), container.RenderSize);
            Point from, to;
            if (DropInfo.IsHorizontal)
            {
                var x = atEnd ? bounds.Right : bounds.Left;
                from = new Point(x, bounds.Top);
                to = new Point(x, bounds.Bottom);
            }
            else
            {
                var y = atEnd ? bounds.Bottom : bounds.Top;
                from = new Point(bounds.Left, y);
                to = new Point(bounds.Right, y);
            }

            drawingContext.DrawLine(new Pen(Brushes.Gray, 2), from, to);
        }
    }
}
