/*
 * Declares the module catalogue. It offers six observable lists of tree items: hardware, logic,
 * input and output configuration items plus hardware and logic favourites. It also declares filter
 * switches and deletion, along with lookups that map a module id, a module type or a repository
 * item to items, type names, tree icons, article numbers and version strings.
 */
using MeldaRo.Global.Contracts;
using System;
using System.Collections.Generic;

namespace MeldaRo.ObjectRepository.Interfaces
{
    public interface IRepository
    {
        bool CanDelete(IRepositoryItem repositoryItem);     

        IList<ITreeViewItem> HardwareConfigurationItems { get; }
        IList<ITreeViewItem> LogicConfigurationItems { get; }
        IList<ITreeViewItem> InputConfigurationItems { get; }
        IList<ITreeViewItem> OutputConfigurationItems { get; }
        IList<ITreeViewItem> HardwareFavorites { get; }
        IList<ITreeViewItem> LogicFavorites   { get; }
        
        void Delete(IRepositoryItem item);

        /// <summary>
        /// Takes the same Type and flag as IObjectRepositoryItem.IsConfigurationItemAllowed.
        /// </summary>
        void SetIsConfigurationItemAllowed(Type type, bool value);

        void SetCPUFilterEnabled(bool isEnabled);

        void SetAdditionalModuleFilterIds(List<int> filterIds);

        string GetArticelNumber(string moduleID, TerminalTypes terminalType = TerminalTypes.NoTerminal);

        string GetTypeName(string moduleID, TerminalTypes terminalType = TerminalTypes.NoTerminal);
        string GetTreeIcon(string moduleID);

        /// <summary>
        /// Module-type lookups take an optional terminal type, which defaults to NoTerminal, and an
        /// option code, which defaults to 0.
        /// </summary>
        string GetTypeName(ModuleTypes moduleType, TerminalTypes terminalType = TerminalTypes.NoTerminal, ushort optionCode = 0);

        IRepositoryItem GetItem(ModuleTypes moduleType, string moduleVersion, ushort optionCode = 0);
        IRepositoryItem GetItem(string id);
        /// <summary>
        /// Same id lookup as GetItem(string) but with an out flag. The implementation must assign
        /// the flag before returning, so callers can read it without initialising it.
        /// </summary>
        IRepositoryItem GetItem(string id,out bool isLegacyItem);
        IEnumerable<IRepositoryItem> GetItems(ModuleTypes? moduleType, IList<ITreeViewItem> specificSource = null);
        /// <summary>
        /// The two flags narrow the search independently, to CPUs or to modules, and both default
        /// to false.
        /// </summary>
        IEnumerable<IRepositoryItem> GetItemsSupportingSpecificItem(IRepositoryItem itemToSupport, bool SearchForCPUsOnly = false, bool SearchForModulesOnly = false);

        string GetModuleVersionFromItem(IRepositoryItem item);
    }
}
