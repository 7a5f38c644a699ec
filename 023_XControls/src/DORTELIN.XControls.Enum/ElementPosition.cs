namespace DORTELIN.XControls.Enum
{
    /// <summary>
    /// The position of an element within an items control (see <c>ElementPositioner</c>).
    /// </summary>
    public enum ElementPosition
    {
        First,
        Middle,
        Last
    }
}
