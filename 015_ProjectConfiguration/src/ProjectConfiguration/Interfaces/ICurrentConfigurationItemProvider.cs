/*
 * Exposes a read-only current tree-view item and, through INotifyPropertyChanged, lets listeners
 * subscribe to property changes.
 */
using System.ComponentModel;
using NLog;

using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface ICurrentConfigurationItemProvider : INotifyPropertyChanged
    {
        ITreeViewItem CurrentConfigurationItem
        {
            get;
        }
    }
}
