using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;
using System.ComponentModel;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    /// <summary>
    /// Interface for container items
    /// </summary>
    public interface IContainer : ITreeViewItem, INotifyPropertyChanged, IChildrenProvider<ITreeViewItem>
    {
        ITreeViewItem Parent { get; }
    }
}
