using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;
using System.ComponentModel;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IChangeableTreeViewItem : ITreeViewItem, INotifyPropertyChanged, IChildrenProvider<ITreeViewItem>
    {
        int ImageHeight { get; }
        int ImageWidth { get; }
    }
}
