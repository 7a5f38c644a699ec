namespace MeldaRo.Gui.Interfaces.DragDrop
{
    /// <summary>Where the drag adorner sits relative to the mouse.</summary>
    public enum AdornerOrientation
    {
        Center,
        Left,
        Right,
        Tail
    }
}
