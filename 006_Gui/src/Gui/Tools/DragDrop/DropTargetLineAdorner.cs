using System.Windows;
using System.Windows.Media;

namespace MeldaRo.Gui.Tools.DragDrop
{
    /// <summary>
    /// Draws a line from the element the drag comes from (e.g. a port) to the mouse, for drawing connections.
    /// </summary>
    public sealed class DropTargetLineAdorner : DropTargetAdorner
    {
        public DropTargetLineAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var source = DropInfo?.DragInfo?.VisualSource;
            if (source != null && PresentationSource.FromVisual(source) != null)
            {
                var from = source.TranslatePoint(new Point(source.RenderSize.Width / 2, source.RenderSize.Height / 2), AdornedElement);
                drawingContext.DrawLine(new Pen(Brushes.Gray, 1), from, DropInfo.DropPosition);
            }
        }
    }
}
