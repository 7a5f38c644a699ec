namespace DORTELIN.XControls.Enum
{
    /// <summary>
    /// An item container that is told its position within its items control by the <c>ElementPositioner</c>.
    /// </summary>
    public interface IElementPositon
    {
        void _SetElementPosition(ElementPosition position);
    }
}
