/*
 * Declares a tree item produced by IRepositoryItem.NewInstance, with a settable Factory that
 * refers to a repository item.
 */
using MeldaRo.Tools;

namespace MeldaRo.ObjectRepository.Interfaces
{
    public interface ICreatedRepositoryItem : ITreeViewItem
    {
        IRepositoryItem Factory { get; set; }
    }
}
