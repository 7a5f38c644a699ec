/*
 * Abstract base for configuration items that can be placed on logic pages.
 * ConfigurationItemPortProviders holds the placed port providers; IoPin, IsActive and IsForced are
 * pushed down to each provider's Port, and UsedOnLogicPages keeps a summary per logic page. After
 * an add that leaves exactly one provider, the item is registered in ProjectRegistry under
 * ViewType.Tags (unless ShouldItemAddedToRegistry is false). When a removal leaves none, it is
 * removed from the registry. The bulk page methods walk a copy of the providers inside one
 * UndoManager collection. The nested UsedOnLogicPage groups providers into LogicPageItem entries,
 * one per page.
 */
using NLog;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.Tools.Undo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
    [ConfigurationTag("LogicItemFactory")]
    public abstract class ConfigurationItemLogicFactory : ConfigurationItemBase, ILogicItemFactory, ITagNameError
    {
        #region Fields

        private IRepositoryItem myFactory;
        private IoPin myIoPin;
        private bool myIsActive;
        private bool myIsAnalyzed;
        private bool myIsForced;
        /// <summary>
        /// Items start out selectable.
        /// </summary>
        private bool myIsSelectable = true;
        private string myTagNameErrorMessage;
        private bool myTagNameHasError;

        #endregion Fields

        #region Constructors

        protected ConfigurationItemLogicFactory()
        {
            // The collection must exist before UsedOnLogicPage is built on it. Its handlers are
            // hooked up later by Init, which ConfigurationItemIo calls in its constructor.
            ConfigurationItemPortProviders = new ObservableCollectionEx<IConfigurationItemPortProvider>();
            UsedOnLogicPages = new UsedOnLogicPage(ConfigurationItemPortProviders);
        }

        #endregion Constructors

        #region Properties

        public ICollectionChanged<IConfigurationItemPortProvider> ConfigurationItemPortProviders { get; }

        [SerializationType]
        public IRepositoryItem Factory
        {
            get
            {
                return myFactory;
            }
            set
            {
                myFactory = value;
                // The new repository item is handed this item through SetRepositoryProperties. A
                // null factory is stored without that call.
                myFactory?.SetRepositoryProperties(this);
            }
        }

        public IoPin IoPin
        {
            get
            {
                return myIoPin;
            }
            set
            {
                myIoPin = value;
                // There is no equality guard, so assigning the same pin again still pushes it to
                // every provider's Port and notifies.
                foreach (Interfaces.ILogicConfigurationItemHardware configurationItemPortProvider in ConfigurationItemPortProviders)
                {
                    configurationItemPortProvider.Port.IoPin = myIoPin;
                }
                OnPropertyChangedNotDirty("IoPin");
            }
        }

        public virtual bool IsActive
        {
            get
            {
                return myIsActive;
            }
            set
            {
                if (myIsActive == value)
                {
                    return;
                }

                myIsActive = value;

                // The new state is copied to the Port of every placed provider, so all placements
                // show the same activity.
                foreach (Interfaces.ILogicConfigurationItemHardware configurationItemPortProvider in ConfigurationItemPortProviders)
                {
                    configurationItemPortProvider.Port.IsActive = value;
                }

                OnPropertyChangedNotDirty("IsActive");
            }
        }

        public bool IsAnalyzed
        {
            get
            {
                return myIsAnalyzed;
            }

            set
            {
                if (value.Equals(myIsAnalyzed))
                {
                    return;
                }

                myIsAnalyzed = value;
                OnPropertyChangedNotDirty("IsAnalyzed");
            }
        }

        public virtual bool IsForced
        {
            get
            {
                return myIsForced;
            }
            set
            {
                if (value.Equals(myIsForced))
                {
                    return;
                }

                myIsForced = value;

                // Forcing is mirrored to every placed provider's Port in the same way as IsActive.
                foreach (Interfaces.ILogicConfigurationItemHardware port in ConfigurationItemPortProviders)
                {
                    port.Port.IsForced = value;
                }

                OnPropertyChangedNotDirty("IsForced");
            }
        }

        [UsedImplicitly]
        public bool IsSelectable
        {
            get
            {
                return myIsSelectable;
            }
            set
            {
                if (value.Equals(myIsSelectable))
                {
                    return;
                }

                myIsSelectable = value;
                OnPropertyChangedNotDirty("IsSelectable");
            }
        }

        public int NumberOfPortProviders
        {
            get
            {
                return ConfigurationItemPortProviders.Count;
            }
        }

        public string TagNameErrorMessage
        {
            get
            {
                return myTagNameErrorMessage;
            }
            set
            {
                if (value == myTagNameErrorMessage)
                {
                    return;
                }

                myTagNameErrorMessage = value;

                OnPropertyChangedNotDirty("TagNameErrorMessage");
            }
        }

        public bool TagNameHasError
        {
            get
            {
                return myTagNameHasError;
            }
            set
            {
                if (value.Equals(myTagNameHasError))
                {
                    return;
                }

                myTagNameHasError = value;

                OnPropertyChangedNotDirty("TagNameHasError");
            }
        }

        public bool Used
        {
            get
            {
                // True as soon as at least one provider is placed. The Add and Remove methods
                // raise its notification when this can change.
                return ConfigurationItemPortProviders.Any();
            }
        }

        public UsedOnLogicPage UsedOnLogicPages { get; }
        [DisplayCategory(DisplayCategoryAttribute.Categories.Standard)]
        [DisplayType(DisplayTypes.ListView, 10, "", "", true, null, VisibleBinding = "Used")]
        public ObservableCollectionEx<LogicPageItem> PropertyViewUsedOnPages
        {
            get
            {
                // This exposes the same UsedOnLogicPages collection to the property view. The list
                // is visible only while Used is true.
                return UsedOnLogicPages;
            }
        }
        #endregion Properties

        /// <summary>
        /// Derived items can override this to keep themselves out of ProjectRegistry when their
        /// first provider is added.
        /// </summary>
        protected virtual bool ShouldItemAddedToRegistry => true;
        #region Methods

        public virtual void AddConfigurationItemLogic(IConfigurationItemPortProvider child)
        {
            // A provider that is already present is not added twice. The registry check and the
            // NumberOfPortProviders notification still run.
            if (!ConfigurationItemPortProviders.Contains(child))
            {
                ConfigurationItemPortProviders.Add(child);
                // Every page entry raises its Name notification, so counts such as "(2x)" are
                // refreshed.
                foreach (var item in UsedOnLogicPages)
                {
                    item.NotifyPropertyChanged();
                }
            }

            // A Count of 1 marks the first provider. Example: adding a second provider leaves
            // Count at 2 and skips registration.
            if (ShouldItemAddedToRegistry && ConfigurationItemPortProviders.Count == 1)
            {
                ProjectRegistry.Register(
                    this,
                    ViewType.Tags);
                OnPropertyAndProjectCrcChanged("Used");
            }
            OnPropertyAndProjectCrcChanged("NumberOfPortProviders");
        }

        public virtual void RemoveConfigurationItemLogic(IConfigurationItemPortProvider child)
        {
            // Removing a provider that is not present leaves the collection unchanged but still
            // notifies. Unregistration happens whenever the count is zero after the call.
            ConfigurationItemPortProviders.Remove(child);
            OnPropertyAndProjectCrcChanged("NumberOfPortProviders");
            if (ConfigurationItemPortProviders.Count == 0)
            {
                ProjectRegistry.Remove(
                    this,
                    ViewType.Tags);
                OnPropertyAndProjectCrcChanged("Used");
            }
        }

        public void AddConfigurationItemOnAllLogicPages()
        {
            // All page additions happen inside one disposable collection from UndoManager.Current.
            using (UndoManager.Current.CreateDisposableCollection())
            {
                // The loop runs over a copy, so changes the pages make to
                // ConfigurationItemPortProviders during the loop do not affect it.
                var providers = ConfigurationItemPortProviders.ToList();
                foreach (Interfaces.IPortProvider port in providers)
                {
                    // Logs each provider's name together with the total number being processed.
                    Logger.Info("Add: {0}  / {1}", port.Name, providers.Count);
                    // Each provider is handed back to its own logic page, which adds it there.
                    port.LogicPage.AddPortProvider(port);
                }
            }
        }

        public void RemoveConfigurationItemOnAllLogicPages()
        {
            using (UndoManager.Current.CreateDisposableCollection())
            {
                // This is the same snapshot-and-undo pattern as the add method, but each page's
                // RemoveConfigurationItemLogic is called with the provider.
                var providers = ConfigurationItemPortProviders.ToList();
                foreach (Interfaces.IPortProvider port in providers)
                {
                    Logger.Info("Remove: {0}  / {1}", port.Name, providers.Count);
                    port.LogicPage.RemoveConfigurationItemLogic(port);
                }
            }
        }

        public abstract ICreatedRepositoryItem NewInstance(bool createChildElements = true);

        public void SetRepositoryProperties(ICreatedRepositoryItem item)
        {
        }

        #endregion Methods

        #region Nested Types

        /// <summary>
        /// A list of the logic pages where the owning item is placed, kept in step with the
        /// provider collection given to its constructor. It starts working only after Init is
        /// called.
        /// </summary>
        public class UsedOnLogicPage : ObservableCollectionEx<LogicPageItem>
        {
            #region Fields

            private readonly ICollectionChanged<IConfigurationItemPortProvider> myPortProviders;
            /// <summary>
            /// A provider to leave out of the page list. It is null when Init is called without an
            /// argument.
            /// </summary>
            private IConfigurationItemPortProvider myParent;

            #endregion Fields

            #region Constructors

            internal UsedOnLogicPage(ICollectionChanged<IConfigurationItemPortProvider> portProviders)
            {
                myPortProviders = portProviders;
            }

            #endregion Constructors

            #region Methods

            internal void Init(IConfigurationItemPortProvider parent = null)
            {
                myParent = parent;
                // Registers Add and Remove as the handlers for the provider collection's updates.
                myPortProviders.OnUpdateCollection(Add, Remove, true);
            }

            private void Add(IConfigurationItemPortProvider portProvider)
            {
                // The excluded parent provider is never listed.
                if (portProvider == myParent)
                {
                    return;
                }

                var page = ((Interfaces.IPortProvider)portProvider).LogicPage;
                // There is one entry per logic page: an existing entry for the page is reused,
                // otherwise a new one is created and appended.
                var logicPageItem = this.FirstOrDefault(item => item.LogicPage == page);
                if (logicPageItem == null)
                {
                    logicPageItem = new LogicPageItem(page);
                    Add(logicPageItem);
                }

                // Example: two providers on page "P" give one entry holding both, with the Name "P
                // (2x)".
                logicPageItem.PortProviders.Add(portProvider);
            }

            private void Remove(IConfigurationItemPortProvider portProvider)
            {
                var page = ((Interfaces.IPortProvider)portProvider).LogicPage;
                // A provider whose page has no entry is ignored.
                var portProviderItem = this.FirstOrDefault(item => item.LogicPage == page);
                if (portProviderItem == null)
                {
                    return;
                }

                portProviderItem.PortProviders.Remove(portProvider);
                // The page entry is dropped when its last provider leaves, so empty pages never
                // appear.
                if (!portProviderItem.PortProviders.Any())
                {
                    Remove(portProviderItem);
                }
            }

            #endregion Methods
        }

        /// <summary>
        /// One row of the used-on-pages list: a logic page and the providers of the owning item
        /// placed on it.
        /// </summary>
        public class LogicPageItem : INotifyPropertyChanged
        {
            #region Constructors

            public LogicPageItem(LogicPage logicPage)
            {
                LogicPage = logicPage;
                PortProviders = new ObservableCollectionEx<IConfigurationItemPortProvider>();
            }

            #endregion Constructors

            #region Properties

            [UsedImplicitly]
            public string TreeIcon { get; }
            public LogicPage LogicPage { get; }

            [UsedImplicitly]
            public string Name
            {
                get
                {
                    // Example: page "Main" with 3 providers gives "Main (3x)", and with one
                    // provider just "Main". A null LogicPage leaves only the suffix.
                    return LogicPage?.Name
                           + (PortProviders.Count > 1 ? string.Format(" ({0}x)", PortProviders.Count) : string.Empty);
                }
            }

            #endregion Properties

            #region Events

            public event PropertyChangedEventHandler PropertyChanged;

            #endregion Events

            #region Methods

            public void NotifyPropertyChanged()
            {
                // Only Name is announced, because it is the only value here that changes with the
                // provider count. AddConfigurationItemLogic calls this after each new placement.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
            }

            #endregion Methods
            public ObservableCollectionEx<IConfigurationItemPortProvider> PortProviders { get; }
        }
        #endregion Nested Types

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
