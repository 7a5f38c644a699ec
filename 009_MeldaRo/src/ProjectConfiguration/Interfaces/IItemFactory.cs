/*
 * Declares a factory that is at once a configuration item and a repository item. It belongs to an
 * IItemFactoryLibrary through its settable Library and records created items through AddChild and
 * RemoveChild.
 */
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ObjectRepository.Interfaces;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IItemFactory : IConfigurationItem, IRepositoryItem
    {
        bool IsUsed { get; }
        IItemFactoryLibrary Library { get; set; }

        /// <summary>
        /// needsConfirmation defaults to true. The bool result reports the outcome, and
        /// CanRemoveFactory can be asked beforehand.
        /// </summary>
        bool RemoveFactory(bool needsConfirmation = true);
        bool CanRemoveFactory();
        void AddChild(ICreatedRepositoryItem item);
        void RemoveChild(ICreatedRepositoryItem item);
        void Upgrade();
    }
}
