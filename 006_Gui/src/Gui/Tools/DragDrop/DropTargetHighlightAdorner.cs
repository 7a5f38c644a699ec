using System.Windows;
using System.Windows.Media;

namespace MeldaRo.Gui.Tools.DragDrop
{
    /// <summary>
    /// Frames the item under the mouse.
    /// </summary>
    public sealed class DropTargetHighlightAdorner : DropTargetAdorner
    {
        public DropTargetHighlightAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var item = DropInfo?.VisualTargetItem;
            if (item != null)
            {
                var origin = item.TranslatePoint(new Point(), AdornedElement);
                drawingContext.DrawRoundedRectangle(null, new Pen(SystemColors.HighlightBrush, 2),
                    new Rect(origin, item.RenderSize), 2, 2);
            }
        }
    }
}
