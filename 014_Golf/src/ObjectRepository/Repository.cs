using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using NLog;

using MeldaRo.Global.Contracts;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Tools;

namespace MeldaRo.ObjectRepository
{
    /// <summary>
    /// Implements the Object Repository
    /// <para>A repository for Configuration Items and Function Blocks.</para>
    /// </summary>
    public class Repository : IRepository
    {
        #region Private Readonly Variables

        /// <summary>
        /// Variable used for Logging
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The filter used when filtering for hardware configuration items.
        /// <para>The Filter is filtering for the visibility attribute of the items.</para>
        /// </summary>
        private CollectionVisitor<ITreeViewItem, ITreeViewItem> myHardwareVisitor;

        /// <summary>
        /// The filter used when filtering for logic (function blocks) configuration items.
        /// <para>The Filter is filtering for the visibility attribute of the items.</para>
        /// </summary>
        private CollectionVisitor<ITreeViewItem, ITreeViewItem> myLogicVisitor;

        /// <summary>
        /// Filter used when filtering for additaional combobox filters (CPUs, ET200SP...)
        /// </summary>
        private readonly IsElementSupportedByCpuFilter myCpuFilter = new IsElementSupportedByCpuFilter();
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the Repository class.
        /// <para>Creates a repository for Configuration Items and Function Blocks
        /// using items defined in HardwareRepository.xml and LogicRepository.xml.</para>
        /// </summary>
        public Repository()
        {
            CpuTypes = new Dictionary<IRepositoryItem, int>();
            HardwareConfigurationItems = new ObservableSortedList<ITreeViewItem>();
            InputConfigurationItems = new ObservableSortedList<ITreeViewItem>();
            OutputConfigurationItems = new ObservableSortedList<ITreeViewItem>();
            LogicConfigurationItems = new ObservableSortedList<ITreeViewItem>();

            HardwareFavorites = new HardwareFavoritesRepository();
            LogicFavorites = new LogicFavoritesRepository();

            try
            {
                var hardwareDocument = XDocumentPortal.LoadFromResources("MeldaRo.ObjectRepository.Resources.HardwareRepository.xml");
                LoadRepository(hardwareDocument, "HardwareRepository", HardwareConfigurationItems);
                LoadRepository(hardwareDocument, "InputRepository", InputConfigurationItems);
                LoadRepository(hardwareDocument, "OutputRepository", OutputConfigurationItems);

                var logicDocument = XDocumentPortal.LoadFromResources("MeldaRo.ObjectRepository.Resources.LogicRepository.xml");
                LoadRepository(logicDocument, "FunctionBlocks", LogicConfigurationItems);
                LoadFavorites();
            }
            catch (Exception e)
            {
                Logger.Error("Could not open xml file cause: {0}", e.Message);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a dictionary to map a item (CPU) to a filter implementation.
        /// </summary>
        public static Dictionary<IRepositoryItem, int> CpuTypes { get; private set; }

        /// <summary>
        /// Gets or sets a list of Configuration Items
        /// <para>The entries correspond n the <see cref="HardwareConfigurationItems"/> collection.</para>
        /// <para>These are hardware elements (CPU, modules, shutters…).</para>
        /// </summary>
        public IList<ITreeViewItem> HardwareConfigurationItems { get; private set; }

        /// <summary>
        /// Gets a list of Configuration Items
        /// <para>The entries correspond n the <see cref="HardwareFavorites"/> collection.</para>
        /// <para>These are hardware elements (favorites).</para>
        /// </summary>
        public IList<ITreeViewItem> HardwareFavorites { get; private set; }

        /// <summary>
        /// Gets or sets a list of Configuration Items
        /// <para>The entries correspond n the <see cref="InputConfigurationItems"/> collection.</para>
        /// <para>These are input elements (sensors, buttons…).</para>
        /// </summary>
        public IList<ITreeViewItem> InputConfigurationItems { get; private set; }

        /// <summary>
        /// Gets or sets a list of Function Blocks
        /// <para>The entries correspond to the <see cref="LogicConfigurationItems"/> collection.</para>
        /// </summary>
        public IList<ITreeViewItem> LogicConfigurationItems { get; private set; }

        /// <summary>
        /// Gets a list of Configuration Items
        /// <para>The entries correspond n the <see cref="LogicFavorites"/> collection.</para>
        /// <para>These are logic elements (favorites).</para>
        /// </summary>
        public IList<ITreeViewItem> LogicFavorites { get; private set; }

        /// <summary>
        /// Gets or sets a list of Configuration Items
        /// <para>The entries correspond n the <see cref="OutputConfigurationItems"/> collection.</para>
        /// <para>These are output elements (Indicators, Lamps…).</para>
        /// </summary>
        public IList<ITreeViewItem> OutputConfigurationItems { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// This method intitializes the filter
        /// Adds all collections visible in a treeview to a listvisitor
        /// The items in these collections will then call the visitor method for visibility
        /// </summary>
        public void AddFilter()
        {
            var filterLocator = Locator.GetService<FilterLocator>();
            // Called again for every project (Project.Init clears the locator's filters): the CPU filter keeps only the new visitors.
            myCpuFilter.RemoveAllVisitors();

            myHardwareVisitor = new IsVisibleVisitor(new IFilter<ITreeViewItem>[] { filterLocator.HardwareFilter, myCpuFilter });

            myHardwareVisitor.AddCollection(HardwareConfigurationItems);
            myHardwareVisitor.AddCollection(InputConfigurationItems);
            myHardwareVisitor.AddCollection(OutputConfigurationItems);
            myHardwareVisitor.AddCollection(HardwareFavorites);

            myLogicVisitor = new IsVisibleVisitor(new IFilter<ITreeViewItem>[] { filterLocator.LogicFilter, myCpuFilter });
            myLogicVisitor.AddCollection(LogicConfigurationItems);
            myLogicVisitor.AddCollection(LogicFavorites);
        }

        /// <summary>
        /// Checks if a given repository item is deletable
        /// </summary>
        /// <param name="repositoryItem">The repositoryitem which requested deletion</param>
        /// <returns>Indicating that the item could be removed by invoking the <see cref="Delete"/>-method</returns>
        public bool CanDelete(IRepositoryItem repositoryItem)
        {
            return HardwareFavorites.Contains(repositoryItem) || LogicFavorites.Contains(repositoryItem);
        }

        /// <summary>
        /// Handle the CPU change event and pass it down the line
        /// </summary>
        /// <param name="last">The previously used CPU</param>
        /// <param name="current">The newly selected CPU</param>
        public void CpuModuleChanged(IConfigurationItemHardware last, IConfigurationItemHardware current)
        {
            var factory = current != null ? CpuTypes[current.Factory] : 0;
            myCpuFilter.CurrentCpuId = factory;
        }

        /// <summary>
        /// extend the filter with the specefied hardware configuration items filters
        /// (E.g. SB for ET200S-CPUs and Variant D for 200SP_Communication module AS-i Master)
        /// </summary>
        /// <param name="filterIds">Id list containing Ids of type RepositoryModuleFilterAttribute</param>
        public void SetAdditionalModuleFilterIds(List<int> filterIds)
        {
            myCpuFilter.CurrentModuleIds = filterIds;
        }

        /// <summary>
        /// Delete a repository item
        /// </summary>
        /// <param name="repositoryItem">The item to be removed</param>
        public void Delete(IRepositoryItem repositoryItem)
        {
            if (HardwareFavorites.Contains(repositoryItem))
            {
                ((FavoritesRepository)HardwareFavorites).RemoveFavorite(repositoryItem);
            }

            if (LogicFavorites.Contains(repositoryItem))
            {
                ((FavoritesRepository)LogicFavorites).RemoveFavorite(repositoryItem);
            }
        }

        /// <summary>
        /// Filters all items in the repository by the passed value.
        /// Each filterd item is set to visible if the Type is supported by the item, otherwise it will be hidden
        /// </summary>
        /// <param name="type">The Interface the reptitory items will be searched for</param>
        /// <param name="value"> The bool visibility state which will be set</param>
        public void SetIsConfigurationItemAllowed(Type type, bool value)
        {
            Logger.Info("Type {0} will be enabled in Repository: {1}", type.Name, value);
            foreach (var item in HardwareConfigurationItems.Union(LogicConfigurationItems)
                                                            .Union(InputConfigurationItems)
                                                            .Union(OutputConfigurationItems))
            {
                ((IObjectRepositoryItem)item).IsConfigurationItemAllowed(type, value);
            }
        }

        /// <summary>
        /// Set whether the CPU filter is active.  When inactive then items are not hdden based on the currently selected CPU type
        /// </summary>
        public void SetCPUFilterEnabled(bool isEnabled)
        {
            if (myCpuFilter != null)
            {
                myCpuFilter.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Returns the order number of the module with the specified Id
        /// </summary>
        /// <param name="moduleID">The module Id to search the repository for</param>
        /// <param name="terminalType">The connecting method of the module</param>
        /// <returns>The order number of the item or empty string if not found</returns>
        public string GetArticelNumber(string moduleID, TerminalTypes terminalType = TerminalTypes.NoTerminal)
        {
            if (string.IsNullOrEmpty(moduleID))
            {
                return string.Empty;
            }

            var repositoryItem = GetItem(moduleID);
            if (repositoryItem != null)
            {
                return GetArticelNumberFromItem(repositoryItem, terminalType);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the type name of the module with the specified Id
        /// </summary>
        /// <param name="moduleID">The module Id to search the repository for</param>
        /// <param name="terminalType">The connecting method of the module</param>
        /// <returns>The type name or empty string, of the item is not found</returns>
        public string GetTypeName(string moduleID, TerminalTypes terminalType = TerminalTypes.NoTerminal)
        {
            if (string.IsNullOrEmpty(moduleID))
            {
                return string.Empty;
            }

            var repositoryItem = GetItem(moduleID);
            if (repositoryItem != null)
            {
                return GetTypeNameFromItem(repositoryItem, terminalType);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the icon for the treeviewitem as string
        /// </summary>
        /// <param name="moduleID">Id of the item to find</param>
        /// <returns>The icon as string or empty string if not found</returns>
        public string GetTreeIcon(string moduleID)
        {
            if (string.IsNullOrEmpty(moduleID))
            {
                return string.Empty;
            }

            var repositoryItem = GetItem(moduleID);
            if (repositoryItem != null)
            {
                return repositoryItem.TreeIcon;
            }

            return string.Empty;
        }

        /// <summary>
        /// Get the number of a specific moduleType
        /// </summary>
        /// <param name="moduleType">The Module type to require</param>
        /// <param name="terminalType">Optional terminal Type of the module</param>
        /// <param name="optionCode">Optional option code of the module</param>
        /// <returns>The number of the module or empty string if not found</returns>
        public string GetTypeName(ModuleTypes moduleType, TerminalTypes terminalType = TerminalTypes.NoTerminal, ushort optionCode = 0)
        {
            var items = GetItems(moduleType);
            if (items.Count() == 0)
            {
                return string.Empty;
            }

            if (optionCode == 0)
            {
                return GetTypeNameFromItem(items.FirstOrDefault(), terminalType);
            }

            foreach (var item in items)
            {
                if (optionCode.Equals(GetOptionsFromItem(item)))
                {
                    return GetTypeNameFromItem(item, terminalType);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the repository item with the passed parameters as specified
        /// </summary>
        /// <param name="moduleType">The Module type to require</param>
        /// <param name="moduleVersion">The module's version number to select</param>
        /// <param name="optionCode">Optional option code of the module</param>
        public IRepositoryItem GetItem(ModuleTypes moduleType, string moduleVersion, ushort optionCode = 0)
        {
            var items = GetItems(moduleType);
            if (items.Count() == 0)
            {
                NLog.LogManager.GetCurrentClassLogger().Warn(string.Format("Module of type \"{0}\" not found in repository", moduleType.ToString()));
                return null;
            }

            if (items.Count() == 1)
            {
                return items.FirstOrDefault();
            }

            var versionItems = items.Where(n => GetModuleVersionFromItem(n).Trim().Equals(moduleVersion.Trim())).ToList();

            if (versionItems == null || versionItems.Count == 0)
            {
                NLog.LogManager.GetCurrentClassLogger().Warn(string.Format("Module of type \"{0}\" and Version \"{1}\" not found in repository", moduleType.ToString(), moduleVersion));
                return null;
            }

            if (versionItems.Count == 1)
            {
                return versionItems.FirstOrDefault();
            }

            return versionItems.Where(n => GetOptionsFromItem(n).Equals(optionCode)).FirstOrDefault();
        }

        /// <summary>
        /// Search for a repository item which has the specified Id.
        /// Use this method when you don't know whether the searched one is a legacy item
        /// </summary>
        /// <param name="id">Id or legacy Id of the item</param>
        /// <returns>The item or null if not found</returns>
        public IRepositoryItem GetItem(string id)
        {
            var isLegacyItem = false;
            return GetItem(id, out isLegacyItem);
        }

        /// <summary>
        /// Search for an repository item which has the specified Id.
        /// </summary>
        /// <param name="id">Id or legacy Id of the item</param>
        /// <param name="isLegacyItem">Flag to tell the requester that the found item is a legacy item</param>
        /// <returns>The item or null if not found</returns>
        public IRepositoryItem GetItem(string id, out bool isLegacyItem)
        {
            isLegacyItem = false;
            var repositoryItem = GetItemById(id);
            if (repositoryItem == null)
            {
                repositoryItem = GetItemByLegacyId(id);
                if (repositoryItem != null)
                {
                    isLegacyItem = true;
                }
            }

            return repositoryItem;
        }

        /// <summary>
        /// Returns the Module version of the specified item
        /// </summary>
        /// <param name="item">The item to get the version from</param>
        /// <returns>The version number or empty string if not found</returns>
        public string GetModuleVersionFromItem(IRepositoryItem item)
        {
            if (item.PropertiesCollection.ContainsKey("VersionCode"))
            {
                return item.PropertiesCollection["VersionCode"];
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns items of a specific module type
        /// </summary>
        /// <param name="moduleType">The requested module type</param>
        /// <param name="specificSource">An optional source to search in</param>
        /// <returns>IEnumerable of items matching</returns>
        public IEnumerable<IRepositoryItem> GetItems(ModuleTypes? moduleType, IList<ITreeViewItem> specificSource = null)
        {
            var repository = Locator.GetService<IRepository>();
            var items = new List<IRepositoryItem>();

            if (specificSource == null)
            {
                specificSource = repository.HardwareConfigurationItems.Concat(LogicConfigurationItems)
                                                                      .Concat(InputConfigurationItems)
                                                                      .Concat(OutputConfigurationItems).ToList();
            }

            foreach (var repositoryNode in specificSource)
            {
                if (repositoryNode.Children != null && repositoryNode.Children.Count >= 1)
                {
                    foreach (var torepositoryItem in repositoryNode.Children)
                    {
                        if (torepositoryItem is IRepositoryItemContainer)
                        {
                            var tonewItem = torepositoryItem as IRepositoryItemContainer;
                            if (tonewItem.Items != null && tonewItem.Items.Count > 0)
                            {
                                foreach (var additionalItem in tonewItem.Items)
                                {
                                    CheckItemIsOfTypeAndAddToItems(moduleType, items, additionalItem);
                                }
                            }
                        }
                        else if (torepositoryItem is IRepositoryItem)
                        {
                            CheckItemIsOfTypeAndAddToItems(moduleType, items, torepositoryItem as IRepositoryItem);
                        }
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Returns the items supporting a specific passed item
        /// </summary>
        /// <param name="itemToSupport">Item requersting search</param>
        /// <param name="searchForCPUsOnly">Optional flag to search only for CPUs supporting</param>
        /// <param name="searchForModulesOnly">Flag to search only for modules supporting</param>
        /// <returns>IEnumerable of items matching</returns>
        public IEnumerable<IRepositoryItem> GetItemsSupportingSpecificItem(IRepositoryItem itemToSupport, bool searchForCPUsOnly = false,
                                                                                 bool searchForModulesOnly = false)
        {
            IEnumerable<IRepositoryItem> repositoryItemsToSearchIn;
            if (searchForModulesOnly)
            {
                repositoryItemsToSearchIn = GetItems(null, HardwareConfigurationItems);
            }
            else
            {
                repositoryItemsToSearchIn = GetItems(null);
            }

            var matchingItems = repositoryItemsToSearchIn.Where(item => item.IsItemSupported(itemToSupport));

            if (searchForCPUsOnly)
            {
                return matchingItems.Where(item => item.IsCPU);
            }

            return matchingItems;
        }

        #endregion

        #region Private methods

        private void LoadFavorites()
        {
            try
            {
                var logicRepositoriesIds = MeldaRo.Tools.UserConfiguration.Instance.LogicFavorites.Split(',').Where(id => !string.IsNullOrEmpty(id));

                foreach (var repositoryItem in logicRepositoriesIds.Select(IdRegistry.GetRegisteredItem))
                {
                    if (repositoryItem != null)
                    {
                    LogicFavorites.Add(repositoryItem);
                }
                }

                var hardwareRepositoriesIds = MeldaRo.Tools.UserConfiguration.Instance.HardwareFavorites.Split(',').Where(id => !string.IsNullOrEmpty(id));

                foreach (var repositoryItem in hardwareRepositoriesIds.Select(IdRegistry.GetRegisteredItem))
                {
                    if (repositoryItem != null)
                    {
                    HardwareFavorites.Add(repositoryItem);
                }
            }
            }
            catch (Exception)
            {
                Logger.Warn("Failed to load Favorites Repository");
            }
        }

        private void LoadRepository(XDocument document, string repositoryName, IList<ITreeViewItem> repositoryItems)
        {
            if (document.Root != null)
            {
                var repository = document.Root.Element(repositoryName);
                if (repository != null)
                {
                    foreach (var element in repository.Elements())
                    {
                        repositoryItems.Add(new RepositoryNode(element));
                    }
                }
                else
                {
                    Logger.Error("{0} not found", repositoryName);
                }
            }
            else
            {
                Logger.Error("Root element is null");
            }
        }

        private IRepositoryItem GetItemById(string moduleID)
        {
            foreach (var repositoryNode in Locator.GetService<MeldaRo.ObjectRepository.Interfaces.IRepository>()
                                                  .HardwareConfigurationItems.Concat(LogicConfigurationItems)
                                                                             .Concat(InputConfigurationItems)
                                                                             .Concat(OutputConfigurationItems).ToList())
            {

                if (repositoryNode.Children != null && repositoryNode.Children.Count >= 1)
                {
                    foreach (var torepositoryItem in repositoryNode.Children)
                    {
                        if (torepositoryItem is IRepositoryItemContainer)
                        {
                            var tonewItem = torepositoryItem as IRepositoryItemContainer;

                            if (tonewItem.Items == null || tonewItem.Items.Count <= 0)
                            {
                                continue;
                            }

                            var matchingItem = tonewItem.Items.Where(n => n.Id.Equals(Convert.ToInt32(moduleID))).FirstOrDefault();

                            if (matchingItem == null)
                            {
                                continue;
                            }

                            return matchingItem;
                        }
                        else if (torepositoryItem is IRepositoryItem)
                        {
                            if (torepositoryItem.Id.Equals(Convert.ToInt32(moduleID)))
                            {
                                return torepositoryItem as IRepositoryItem;
                            }
                        }
                    }
                }
            }
            return null;
        }

        private IRepositoryItem GetItemByLegacyId(string legacyID)
        {
            foreach (var item in Locator.GetService<MeldaRo.ObjectRepository.Interfaces.IRepository>()
                                        .HardwareConfigurationItems.Concat(LogicConfigurationItems)
                                                                   .Concat(InputConfigurationItems)
                                                                   .Concat(OutputConfigurationItems).ToList())
            {

                if (item.Children != null && item.Children.Count >= 1)
                {
                    foreach (var child in item.Children)
                    {
                        if (child is IRepositoryItemContainer)
                        {
                            var container = child as IRepositoryItemContainer;

                            if (container.Items == null || container.Items.Count <= 0)
                            {
                                continue;
                            }

                            var matchingItem = container.Items.Where(n => n.LegacyId.Equals(Convert.ToInt32(legacyID))).FirstOrDefault();

                            if (matchingItem == null)
                            {
                                continue;
                            }
                            return matchingItem;
                        }
                        else if (child is IRepositoryItem)
                        {
                            if ((child as IRepositoryItem).LegacyId.Equals(Convert.ToInt32(legacyID)))
                            {
                                return child as IRepositoryItem;
                            }
                        }

                    }
                }
            }
            return null;
        }

        private void CheckItemIsOfTypeAndAddToItems(ModuleTypes? moduleType, List<IRepositoryItem> items, IRepositoryItem item)
        {
            if ((moduleType == null) || (moduleType == ModuleTypes.All))
            {
                items.Add(item);
                return;
            }

            if (item.PropertiesCollection.ContainsKey("TypeCode"))
            {
                if (Convert.ToInt32(item.PropertiesCollection["TypeCode"]).Equals((int)moduleType.Value))
                {
                    items.Add(item);
                }
            }
        }

        private string GetArticelNumberFromItem(IRepositoryItem item, TerminalTypes terminalType)
        {
            var index = (int)terminalType - 1;
            if (item.PropertiesCollection.ContainsKey("PartNumbers"))
            {
                var partNumbers = item.PropertiesCollection["PartNumbers"];
                if (partNumbers.Contains(","))
                {
                    var numbers = partNumbers.Split(',');
                    if (index >= 0 && numbers.Count() >= index + 1)
                    {
                        return numbers[index];
                    }
                }
                else
                {
                    return partNumbers;
                }

            }
            return string.Empty;
        }

        private string GetTypeNameFromItem(IRepositoryItem item, TerminalTypes terminalType)
        {
            var index = (int)terminalType - 1;
            var typeName = string.Empty;
            var typeExtension = string.Empty;
            if (item.PropertiesCollection.ContainsKey("TypeName"))
            {
                typeName = item.PropertiesCollection["TypeName"];
            }

            if (item.PropertiesCollection.ContainsKey("TypeExtensions") && terminalType != TerminalTypes.NoTerminal)
            {
                typeExtension = item.PropertiesCollection["TypeExtensions"];
                if (typeExtension.Contains(","))
                {
                    var numbers = typeExtension.Split(',');
                    if (numbers.Length >= index + 1)
                    {
                        typeExtension = numbers[index];
                    }
                }
            }
            return typeName + typeExtension;
        }

        private ushort GetOptionsFromItem(IRepositoryItem item)
        {
            if (item.PropertiesCollection.ContainsKey("OptionCode"))
            {
                var code = (ushort)0;
                if (ushort.TryParse(item.PropertiesCollection["OptionCode"], out code))
                {
                    return code;
                }
            }
            return 0;
        }

        #endregion
    }
}
