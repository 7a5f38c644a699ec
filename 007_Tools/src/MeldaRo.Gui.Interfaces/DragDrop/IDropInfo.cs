using System;
using System.Windows;

namespace MeldaRo.Gui.Interfaces.DragDrop
{
    /// <summary>Where and what is dropped; the target fills in effects, insert index and adorner.</summary>
    public interface IDropInfo
    {
        object Data { get; }

        IDragInfo DragInfo { get; }

        Point DropPosition { get; set; }

        /// <summary>Type of the adorner that highlights the target.</summary>
        Type DropTargetAdorner { get; set; }

        DragDropEffects Effects { get; set; }

        int InsertIndex { get; set; }

        object TargetItem { get; }

        UIElement VisualTarget { get; set; }
    }
}
