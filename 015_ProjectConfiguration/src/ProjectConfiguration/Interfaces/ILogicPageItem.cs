namespace MeldaRo.ProjectConfiguration.Interfaces
{
    using MeldaRo.ObjectRepository.Interfaces;
    using MeldaRo.ProjectConfiguration.LogicConfiguration;

    /// <summary>
    /// Is implemented from view items which belong on a logic page (e.g. function blocks, groups, etc)
    /// </summary>
    public interface ILogicPageItem : ITreeViewItem
    {
        /// <summary>
        /// Read-only here; this interface gives no way to assign the page.
        /// </summary>
        LogicPage LogicPage { get; }
    }
}
