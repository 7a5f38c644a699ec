namespace MeldaRo.Gui.Interfaces.DragDrop
{
    /// <summary>A view model whose items can be dragged.</summary>
    public interface IDragSource
    {
        /// <summary>A drag starts: set <see cref="IDragInfo.Data"/> and <see cref="IDragInfo.Effects"/>.</summary>
        void StartDrag(IDragInfo dragInfo);

        /// <summary>The dragged data was dropped somewhere.</summary>
        void Dropped(IDragInfo dragInfo);
    }
}
