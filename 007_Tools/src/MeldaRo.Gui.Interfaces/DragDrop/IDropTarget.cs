namespace MeldaRo.Gui.Interfaces.DragDrop
{
    /// <summary>A view model that accepts dragged data.</summary>
    public interface IDropTarget
    {
        /// <summary>Data is dragged over the target: set <see cref="IDropInfo.Effects"/> (and the adorner) to allow a drop.</summary>
        void DraggedOver(IDropInfo dropInfo);

        /// <summary>Data was dropped on the target.</summary>
        void Dropped(IDropInfo dropInfo);
    }
}
