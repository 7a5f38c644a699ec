/*
 * Declares a catalogue entry that is also a tree item. NewInstance yields an
 * ICreatedRepositoryItem, whose Factory can point back at an entry, and SetRepositoryProperties
 * takes such a created item.
 */
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Tools;
using System.Collections.Generic;

namespace MeldaRo.ObjectRepository.Interfaces
{
    public interface IRepositoryItem : ITreeViewItem
    {
        ICreatedRepositoryItem NewInstance(bool createChildElements = true);
        void SetRepositoryProperties(ICreatedRepositoryItem item);

        /// <summary>
        /// Properties are string-to-string pairs, so numeric values arrive as text.
        /// </summary>
        Dictionary<string, string> PropertiesCollection { get; }

        int LegacyId { get; }

        bool IsCPU { get; }

        bool IsItemSupported( IRepositoryItem item );


        /// <summary>
        /// Needed, supported and exclusive capabilities are plain string lists, and this check
        /// takes a list of the same kind.
        /// </summary>
        bool AreCapabilitiesSupported(List<string> capabilities);

        List<string> NeededCapabilities { get; }

        List<string> SupportedCapabilities { get; }

        List<string> ExclusiveCapabilities { get; }
    }
}
