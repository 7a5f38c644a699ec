/*
 * Declares a tree item with a per-Type allowed switch, taking the same arguments as
 * IRepository.SetIsConfigurationItemAllowed.
 */
using System;
using MeldaRo.Tools;

namespace MeldaRo.ObjectRepository.Interfaces
{
    public interface IObjectRepositoryItem : ITreeViewItem
    {
        void IsConfigurationItemAllowed(Type type, bool value);        
    }
}
