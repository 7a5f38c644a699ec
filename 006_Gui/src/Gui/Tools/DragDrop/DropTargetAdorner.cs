using System.Windows;
using System.Windows.Documents;

namespace MeldaRo.Gui.Tools.DragDrop
{
    /// <summary>
    /// Base of the adorners that a drop target chooses (<see cref="Interfaces.DragDrop.IDropInfo.DropTargetAdorner"/>)
    /// to show where the dragged data would go.
    /// </summary>
    public abstract class DropTargetAdorner : Adorner
    {
        protected DropTargetAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
            AllowDrop = false;
            SnapsToDevicePixels = true;
        }

        internal DropInfo DropInfo { get; set; }
    }
}
