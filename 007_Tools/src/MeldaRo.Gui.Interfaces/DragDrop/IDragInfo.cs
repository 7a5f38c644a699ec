using System.Collections;
using System.Windows;

namespace MeldaRo.Gui.Interfaces.DragDrop
{
    /// <summary>What is dragged, from where.</summary>
    public interface IDragInfo
    {
        object Data { get; set; }

        DragDropEffects Effects { get; set; }

        Point DragStartPosition { get; }

        Point DragAdornerPosition { get; }

        AdornerOrientation DragAdornerOrientation { get; set; }

        IEnumerable SourceItems { get; }

        UIElement VisualSource { get; set; }

        UIElement VisualSourceItem { get; }
    }
}
