using MeldaRo.Gui.Interfaces.DragDrop;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    /// <summary>
    /// Reacts while something is dragged over a target (before it is dropped) and when the drag leaves it again.
    /// </summary>
    public interface IHoverTarget
    {
        void OnHover(IDropInfo dropInfo);

        void OnLeave();
    }
}
