/*
 * Declares a library of item factories: a configuration item whose Factories list raises change
 * events, with a LibraryMode, an IsOutDated flag and an Upgrade call.
 */
using MeldaRo.Tools;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Global.Contracts;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IItemFactoryLibrary : IConfigurationItem
    {
        LibraryMode LibraryMode { get; }

        ICollectionChanged<IItemFactory> Factories { get; }

        bool IsOutDated { get; }

        void Upgrade();
    }
}
