/*
 * Holds one station of a project: its hardware modules, IO trees, gateways, jump labels, CPU
 * markers and logic pages, together with the compiler view model that these collections feed.
 * Items arrive through AddItem and the AddModule, AddItemIo and AddGateway methods. When automatic
 * hardware generation is on, these methods first run PrepareStation, PrepareCPU and UpdateCPU,
 * which pick or keep a CPU and add IO modules until the station's capability list is covered.
 * Station data is written to and read from XML through GuiConfiguration, with a Target part for
 * the checksum and a Host part for modules, sinks and pages. Many members read the shared
 * Project.CurrentProject, so the station is made current before it builds or loads itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;

using NLog;

using MeldaRo.Communication.Interfaces;
using MeldaRo.Global.Contracts;
using MeldaRo.Global.Contracts.GUI.Extensions;
using MeldaRo.NativeMethods;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.Tools.Undo;
using static MeldaRo.Tools.CollectionChangedExtensionMethods;
using MeldaRo.Gui.Interfaces;

namespace MeldaRo.ProjectConfiguration
{
    [ConfigurationTag("Station")]
    [UserControlView("MeldaRo.Gui.UserControls.HardwareUserControl, Gui")]
    public class Station : ConfigurationItemBase, IZoomableView
    {
        /// <summary>
        /// Class-wide NLog logger, used for selection changes, load progress and failed IO
        /// placement.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Upper limit on the number of function blocks summed over all non-group logic pages;
        /// NumberOfFunctionBlocksChanged compares against it to allow or block further function
        /// blocks.
        /// </summary>
        internal const int MaxNumberOfFunctionBlocks = 300;
        /// <summary>
        /// Size handed to the ConsecutiveNumberGenerator behind RemanentMemoriesUsed.
        /// </summary>
        private const int NumberOfRemanentMemories = 2;

        /// <summary>
        /// Target XML elements from the loaded file, keyed by their integer Id attribute; both
        /// Hardware and FunctionBlocks children share this key space, so a later element with the
        /// same Id overwrites an earlier one.
        /// </summary>
        internal readonly Dictionary<int, XElement> TargetXElements = new Dictionary<int, XElement>();

        /// <summary>
        /// One synchronizer per input tree node added by AddInputs, kept so RemoveInputs can detach
        /// the per-child PropertyChanged handlers again.
        /// </summary>
        private readonly Dictionary<ITreeViewItem, CollectionSynchronizer<ITreeViewItem>> myInputSynchronizers = new Dictionary<ITreeViewItem, CollectionSynchronizer<ITreeViewItem>>();

        /// <summary>
        /// Fixed tree node whose Children hold the CPU marker sink factories; it is also one of the
        /// two entries of JumpLabelSinks.
        /// </summary>
        private readonly FixedConfigurationItem myCpuMarker;
        /// <summary>
        /// Fixed tree node whose Children hold the jump label sink factories.
        /// </summary>
        private readonly FixedConfigurationItem myJumpLabels;
        /// <summary>
        /// Capability strings for the three fieldbuses; PrepareStation maps them to CPU gateway
        /// modes and SyncCapabilities maps the modes back to them.
        /// </summary>
        private const string MODBUS_CAPABILITY_KEY = "Modbus";
        private const string PROFINET_CAPABILITY_KEY = "Profinet";
        private const string ETHERNETIP_CAPABILITY_KEY = "EthernetIP";


        private ICommunicationLayerCommand myCommunication;
        /// <summary>
        /// Backing field of AutomaticHardwareGenerationEnabled; write it only through the property
        /// so the CPU filters are updated too.
        /// </summary>
        private bool myAutomaticHardwareGenerationEnabled;
        private IGateway myCurrentGateway;
        private LogicPage myCurrentLogicPage;
        private TerminalTypes myDefaultTerminalType;
        /// <summary>
        /// Single handler behind the ConfigurationChanged event; the add accessor replaces it
        /// rather than chaining.
        /// </summary>
        private Action<Type, bool> myIsConfigurationItemAllowed;
        /// <summary>
        /// Last reported state of the function block limit, so subscribers are told only when the
        /// state flips.
        /// </summary>
        private bool myIsNumberOfFunctionsBlockBelowMax = true;
        private IHardwareModule mySelectedModule;
        private readonly TargetConfiguration myTargetConfiguration;
        private readonly NetworkConfiguration myNetworkConfiguration = new NetworkConfiguration();

        /// <summary>
        /// A null argument takes the default from the user configuration; true or false overrides
        /// it.
        /// </summary>
        public Station(bool? activateAutomaticHardwareConfiguration = null)
        {
            NeededCapabilities = new List<string>();
            // Registers the station for the overview view before any of its collections exist.
            ProjectRegistry.Register(this, ViewType.Overview);
            
            // Filter that narrows offered items to what the current CPU supports; its IsEnabled is
            // driven by AutomaticHardwareGenerationEnabled.
            CpuFilter = new IsElementSupportedByCpuFilter();

            Compiler = new CompilerViewModel(this);
            HardwareModules = new HardwareViewModel(this);
            myTargetConfiguration = new TargetConfiguration(this);

            // Both IO lists share one comparer, so inputs and outputs are ordered by hardware
            // module id and then by name.
            IoContainerComparer comp = new IoContainerComparer();
            HardwareInputs = new ObservableSortedList<ITreeViewItem>(comp);
            HardwareOutputs = new ObservableSortedList<ITreeViewItem>(comp);
            Gateways = new ObservableSortedList<IGateway>();
            GatewayInputDataBytes = new ObservableSortedList<IGatewayDataByteFactory>();
            GatewayOutputDataBytes = new ObservableSortedList<IGatewayDataByteFactory>();
            ModuleStates = new ModuleStates(this);
            // Tracks which of the NumberOfRemanentMemories remanent memories are in use.
            RemanentMemoriesUsed = new ConsecutiveNumberGenerator(NumberOfRemanentMemories);
            ReservedDataBytes = new ReservedDataBytes(this);
            DiagnosticMessages = new DiagnosticMessages();
            Logic = new StationLogic(this);
            LogicPages = new ObservableCountedList<LogicPage>();
            
            myJumpLabels = new FixedConfigurationItem("TreeLastUsedColored", Resource.ConfigurationSinkJumpAddress, false);
            myCpuMarker = new FixedConfigurationItem("TreeLastUsedColored", Resource.ConfigurationCpuMarker, false);
            // The two fixed nodes form the sink tree shown for jump labels and CPU markers.
            JumpLabelSinks = new ObservableSortedList<ITreeViewItem> { myJumpLabels, myCpuMarker };

            CpuMarkerSourceFactory = new CpuMarkerSourceFactory();
            JumpLabelSourceFactory = new JumpLabelSourceFactory();
            // The source palette holds notes plus the two source factories; the casts require both
            // factories to derive from ConfigurationItemLogicFactory.
            JumpLabelSources = new ObservableCollection<ConfigurationItemLogicFactory> { new NotesFactory(), (ConfigurationItemLogicFactory)JumpLabelSourceFactory, (ConfigurationItemLogicFactory)CpuMarkerSourceFactory };

            // Tag names of the sink children are validated for each of the two collections.
            TagNameValidator.Validate(myJumpLabels.Children);
            TagNameValidator.Validate(myCpuMarker.Children);

            // Keeps the tree Children of the station in step with the module collection, so
            // modules appear under the station node.
            Modules.SynchronizeCollectionTo(Children);

            FilterLocator filterLocator = Locator.GetService<FilterLocator>();
            // The logic filter drives visibility of the IO trees and sink collections, and the
            // gateway filter drives module states and gateway data bytes.
            IsVisibleVisitor logicVisitor = new IsVisibleVisitor(filterLocator.LogicFilter);
            logicVisitor.AddCollection(HardwareInputs);
            logicVisitor.AddCollection(HardwareOutputs);
            logicVisitor.AddCollection(myJumpLabels.Children);
            logicVisitor.AddCollection(myCpuMarker.Children);

            IsVisibleVisitor gatewayVisitor = new IsVisibleVisitor(filterLocator.GatewayFilter);
            gatewayVisitor.AddCollection(ModuleStates);
            gatewayVisitor.AddCollection(GatewayInputDataBytes);
            gatewayVisitor.AddCollection(GatewayOutputDataBytes);

            // Adds the library mode filter to the project filter so group pages of hidden
            // libraries are filtered out.
            Project.CurrentProject.ProjectFilter.AddFilter(LogicPageFilter);
            
            // A new compile result changes IsValid, so the view is notified without marking the
            // project dirty.
            Compiler.AddPropertyChangedHandler("Result", () => OnPropertyChangedNotDirty("IsValid"));
            Compiler.AddPropertyChangedHandler("NumberOfFunctionBlocks", NumberOfFunctionBlocksChanged);
            // Pages entering or leaving LogicPages are forwarded to the compiler; group pages are
            // skipped in both handlers.
            LogicPages.OnUpdateCollection(LogicPageAdded, LogicPageRemoved);

            // CPU replacements update the CPU filter, the logic engine and the station logic.
            HardwareModules.CpuModuleChanged += HardwareModulesOnCpuModuleChanged;

            BaseType = BaseType.Station;
            TreeIcon = "StationOverview";

            NetworkConfiguration.SendStationConfiguration = new RelayCommand(SendStationCommand);
            NetworkConfiguration.RefreshTargetTime = new RelayCommand(obj => Communication.SetHostTimeToTarget());

            SetupCommands();
            // Set through the property, not the field, so CpuFilter and the repository filter get
            // the matching state from the start.
            AutomaticHardwareGenerationEnabled = activateAutomaticHardwareConfiguration ?? UserConfiguration.Instance.AutomaticModuleConfigurationActivatedInNewProjects;
            NeededCapabilities = UserConfiguration.Instance.DefaultStationCapabilities;
            DefaultTerminalType = UserConfiguration.Instance.DefaultTerminalType;

            // ModulesViewSource builds a fresh copy on each read, so any module change must
            // re-raise it for bound views to refresh.
            Modules.CollectionChanged += (s, e) => OnPropertyChangedNotDirty("ModulesViewSource");
        }

        /// <summary>
        /// Builds the station commands; the logic page commands can run only while the current user
        /// may change logic and the current station's logic is editable.
        /// </summary>
        private void SetupCommands()
        {
            AddLogicPageCommand = new RelayCommand(s => AddLogicPage(), s => Project.CurrentProject?.UserManagement?.CurrentUser?.ChangeLogic == true && Project.CurrentProject.CurrentStation?.Logic?.IsEditable == true);
            RemoveLogicPageCommand = new RelayCommand(RemoveLogicPageCommandHandler, s => Project.CurrentProject?.UserManagement?.CurrentUser?.ChangeLogic == true && Project.CurrentProject.CurrentStation?.Logic?.IsEditable == true);
            // Removes the project's current item and then trims the station capability list to
            // what the remaining modules still support.
            RemoveModuleCommand = new RelayCommand(s =>
            {
                RemoveItem(Project.CurrentProject.CurrentConfigurationItem);
                SyncCapabilities();
            }, o => Project.CurrentProject.CurrentConfigurationItem != null && (Project.CurrentProject.CurrentConfigurationItem is IHardwareModule || Project.CurrentProject.CurrentConfigurationItem is IConfigurationItemIo) && Project.CurrentProject.CanRemoveItem(Project.CurrentProject.CurrentConfigurationItem));
            // Marks every page as shown and then selects the first one; with no pages the
            // selection step does nothing.
            OpenAllLogicPages = new RelayCommand(s =>
            {
                foreach (LogicPage page in LogicPages)
                {
                    page.ShowPage = true;
                }
                LogicPages?.FirstOrDefault()?.SelectLogicPageCommand.Execute(LogicPages.FirstOrDefault());
            },
            s => Project.CurrentProject?.UserManagement?.CurrentUser?.ChangeLogic == true && Project.CurrentProject.CurrentStation?.Logic?.IsEditable == true);
        }

        /// <summary>
        /// Finishes loading: one null page entry is dropped, the project checker runs over the
        /// station, each page finishes its own setup, the compiler is refreshed, and then each
        /// function block is told in the compiler's order that it is initialized.
        /// </summary>
        public void IsInitialized()
        {

            LogicPages.Remove(null);
            Project.CurrentProject.ProjectChecker.Check(this);
            foreach (LogicPage page in LogicPages)
            {
                page.IsInitialized();
            }
            Compiler.OnCompilerChanged(true);
            Compiler.OrderedFunctionBlocks.ForEach(block => block.OnInitialized());
        }

        /// <summary>
        /// Turning automatic generation on disables both the station CPU filter and the repository
        /// CPU filter, so all items are offered and the station adapts its CPU instead; turning it
        /// off restricts offers to what the current CPU supports.
        /// </summary>
        [DisplayType(DisplayTypes.Boolean)]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Diagnosis)]
        public bool AutomaticHardwareGenerationEnabled 
        { 
            get
            {
                return myAutomaticHardwareGenerationEnabled;
            }
            set
            {
                myAutomaticHardwareGenerationEnabled = value;
                CpuFilter.IsEnabled = !value;
                Locator.GetService<IRepository>()?.SetCPUFilterEnabled(!value);
                OnPropertyChanged(nameof(AutomaticHardwareGenerationEnabled));
            }
        }

        [DisplayContent(DisplayCategoryAttribute.Categories.Supervisal)]
        public NetworkConfiguration NetworkConfiguration
        {
            get
            {
                return myNetworkConfiguration;
            }
        }

    public override bool HasUserDocumentation { get{ return true;} }

        public LibraryModeFilter LogicPageFilter { get; } = new LibraryModeFilter();

        /// <summary>
        /// Union of the supported capabilities of all module factories, in module order and without
        /// duplicates; for example modules offering [A, B] and [B, C] give [A, B, C]. A new list is
        /// built on each read.
        /// </summary>
        public List<string> CurrentlySupportedCapabilities
        {
            get
            {
                List<string> listOfCapabilities = new List<string>();
                if (Modules?.Count > 0)
                {
                    Modules.ForEach(module =>
                    {
                        List<string> listOfModuleCapabilities = module.Factory.SupportedCapabilities;
                        if (listOfModuleCapabilities?.Count > 0)
                        {
                           listOfModuleCapabilities.ForEach(capability =>
                           {
                              if (!listOfCapabilities.Contains(capability))
                              {
                                listOfCapabilities.Add(capability);
                              }
                           });
                        }
                    });
                }
                return listOfCapabilities;
            }
        }

        public TerminalTypes DefaultTerminalType
        {
            get
            {
                return myDefaultTerminalType;
            }
            set
            {
                myDefaultTerminalType = value;
            }
        }

        /// <summary>
        /// Subscribing replaces any earlier handler, so only the newest subscriber receives
        /// notifications; it is then told right away about the module count and that function
        /// blocks and remanent memories are allowed. Both accessors lock on the instance.
        /// </summary>
        public event Action<Type, bool> ConfigurationChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                myIsConfigurationItemAllowed = null;
                myIsConfigurationItemAllowed += value;
                HardwareModules.CheckNumberOfConfigurationItems();
                OnIsConfigurationItemAllowed(typeof(IConfigurationItemFunctionBlock), true);
                OnIsConfigurationItemAllowed(typeof(RemanentMemoryViewModel), true);
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                myIsConfigurationItemAllowed -= value;
            }
        }

        /// <summary>
        /// Equal values are ignored; a change notifies without marking the project dirty.
        /// </summary>
        public ICommunicationLayerCommand Communication
        {
            get
            {
                return myCommunication;
            }

            set
            {
                if (Equals(value, myCommunication))
                {
                    return;
                }

                myCommunication = value;
                OnPropertyChangedNotDirty(nameof(Communication));
            }
        }

        public CompilerViewModel Compiler { get; private set; }

        public ICollectionChanged<ITreeViewItem> CpuMarkerSinkFactories => myCpuMarker.Children;

        public CpuMarkerSourceFactory CpuMarkerSourceFactory { get;  private set; }

        /// <summary>
        /// Checksum value taken from the four bytes at offset 4 of the Base64 checksum, set on load
        /// and by UpdateTargetCrc.
        /// </summary>
        public uint Crc { get; private set; }

        /// <summary>
        /// Setting a new gateway also makes it the project's current configuration item; the same
        /// instance is ignored.
        /// </summary>
        public IGateway CurrentGateway
        {
            get { return myCurrentGateway; }
            set
            {
                if (ReferenceEquals(value, myCurrentGateway))
                {
                    return;
                }

                myCurrentGateway = value;
                Project.CurrentProject.CurrentConfigurationItem = value;
                Logger.Info("Current Gateway: {0}", value != null ? value.Name : string.Empty);
                OnPropertyChangedNotDirty(nameof(CurrentGateway));
            }
        }

        /// <summary>
        /// Null and an equal page are ignored, so the current page can never be cleared through
        /// this setter.
        /// </summary>
        public LogicPage CurrentLogicPage
        {
            get { return myCurrentLogicPage; }
            set
            {
                if (value == null || value.Equals(myCurrentLogicPage))
                {
                    return;
                }

                myCurrentLogicPage = value;
                Logger.Info("Current LogicPage: {0}", value.Name);
                OnPropertyChangedNotDirty(nameof(CurrentLogicPage));
            }
        }

        public DiagnosticMessages DiagnosticMessages { get; private set; }

        public ICollectionChanged<IGatewayDataByteFactory> GatewayInputDataBytes { get; private set; }

        public ICollectionChanged<IGatewayDataByteFactory> GatewayOutputDataBytes { get; private set; }

        public ICollectionChanged<IGateway> Gateways { get; private set; }

        /// <summary>
        /// Reading makes this station current and refreshes the checksum before the target elements
        /// are taken, so they match the present state. The Host element then receives, in this
        /// order, the modules, the jump label and CPU marker sinks, the non-group logic pages, and
        /// the group pages behind custom function blocks.
        /// </summary>
        public override XElement GuiConfiguration
        {
            get
            {
                Project.CurrentProject.CurrentStation = this;
                UpdateTargetCrc();
                var targetElement = myTargetConfiguration.TargetElements;

                var hostModulesElement = new XElement("Host");
                foreach (var module in Modules)
                {
                    hostModulesElement.Add(module.GuiConfiguration);
                }

                // Both sink collections are merged and each entry is cast to ILogicItemFactory, so
                // every child must implement it.
                foreach (var sink in myJumpLabels.Children.Union(myCpuMarker.Children).Cast<ILogicItemFactory>())
                {
                    hostModulesElement.Add(sink.GuiConfiguration);
                }

                foreach (var logicpage in LogicPages.Where(logicpage => !logicpage.IsGroup))
                {
                    hostModulesElement.Add(logicpage.GuiConfiguration);
                }

                // Group pages are not written with the plain pages; they are reached through the
                // custom function blocks placed on the pages.
                foreach (var logicPage in LogicPages.SelectMany(page => page.PortProviders).OfType<CustomFunctionBlock>().Select(cfb => cfb.GroupLogicPage))
                {
                    hostModulesElement.Add(logicPage.GuiConfiguration);
                }

                var configuration = base.GuiConfiguration;

                configuration.Add(targetElement);
                configuration.Add(hostModulesElement);

                return configuration;
            }
            
            // Loading makes the station current, applies the base data, reads the Target element,
            // then recreates each Host child through AddItem; a missing Host element throws.
            set
            {
                Project.CurrentProject.CurrentStation = this;
                base.GuiConfiguration = value;
                Logger.Info("Create Station {0}", Name);
                var targetElement = value.Element("Target");
                SetTargetConfiguration(targetElement);

                var hostModulesElements = value.Element("Host");
                if (hostModulesElements != null)
                {
                    foreach (XElement element in hostModulesElements.Elements())
                    {
                        AddItem(element.CreateConfigurationItemFromXml());
                    }
                }
                else
                {
                    throw new MeldaRoException("Cannot find element {0}", "Host");
                }

                // Capabilities are trimmed after all modules exist, and LogicPages[0] needs at
                // least one page to have been loaded from Host.
                SyncCapabilities();
                CurrentLogicPage = LogicPages[0];
                TreeIcon = "StationOverview";
            }
        }

        public ICommand AddLogicPageCommand { get; set; }

        public IList<ITreeViewItem> HardwareInputs { get; private set; }

        public HardwareViewModel HardwareModules { get; private set; }

        public IList<ITreeViewItem> HardwareOutputs { get; private set; }

        public ICommand RemoveLogicPageCommand { get; set; }

        /// <summary>
        /// True only when the last compile succeeded and no IO item under the input trees reports
        /// an error.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return Compiler.Result && IsHardwareValid;
            }
        }

        public ICollectionChanged<ITreeViewItem> JumpLabelSinkFactories => myJumpLabels.Children;


        [UsedImplicitly]
        public ObservableSortedList<ITreeViewItem> JumpLabelSinks { get; private set; }

        public JumpLabelSourceFactory JumpLabelSourceFactory { get; private set; }

        [UsedImplicitly]
        public ObservableCollection<ConfigurationItemLogicFactory> JumpLabelSources { get; private set; }

        public StationLogic Logic { get; private set; }

        public LogicEngine LogicEngine { get; private set; }

        public ObservableCollectionEx<LogicPage> LogicPages { get; }

        public ICollectionChanged<IHardwareModule> Modules
        {
            get
            {
                return HardwareModules.Modules;
            }
        }

        /// <summary>
        /// Returns a new snapshot collection on each read; changes to it do not reach Modules.
        /// </summary>
        public ObservableCollection<IHardwareModule> ModulesViewSource
        {
            get
            {
                var viewSource = new ObservableCollection<IHardwareModule>();
                Modules?.ForEach(o => viewSource.Add(o));
                return viewSource;
            }
        }

        public IHardwareModule SelectedModule
        {
            get
            {
                return mySelectedModule;
            }

            set
            {
                mySelectedModule = value;
                OnPropertyChangedNotDirty(nameof(SelectedModule));
            }
        }

        public ModuleStates ModuleStates { get; private set; }

        public ConsecutiveNumberGenerator RemanentMemoriesUsed { get; private set; }

        public ICommand RemoveModuleCommand { get; private set; }

        public ReservedDataBytes ReservedDataBytes { get; private set; }

        private bool myShowConnectedPortsForGroupLogicPageIos = true;

        /// <summary>
        /// Equal values are ignored; a change is reported through OnPropertyChanged, which, unlike
        /// the NotDirty calls, is the variant used for persisted settings.
        /// </summary>
        public bool ShowConnectedPortsForGroupLogicPageIos
        {
            get { return myShowConnectedPortsForGroupLogicPageIos; }
            set
            {
                if (value.Equals(myShowConnectedPortsForGroupLogicPageIos))
                {
                    return;
                }
                myShowConnectedPortsForGroupLogicPageIos = value;
                OnPropertyChanged(nameof(ShowConnectedPortsForGroupLogicPageIos));
            }
        }

        private double myZoomFactor = 1.0;
        /// <summary>
        /// Exact equality on the double skips redundant notifications; zoom changes do not mark the
        /// project dirty.
        /// </summary>
        public double ZoomFactor
        {
            get
            {
                return myZoomFactor;
            }
            set
            {
                if (value.Equals(myZoomFactor))
                {
                    return;
                }
                myZoomFactor = value;
                OnPropertyChangedNotDirty(nameof(ZoomFactor));
            }
        }

        public ICommand OpenAllLogicPages { get; private set; }

        internal IsElementSupportedByCpuFilter CpuFilter { get; private set; }

        /// <summary>
        /// Sums function blocks over the non-group pages and skips null entries; pages holding 10
        /// and 5 blocks plus a group page holding 3 give 15.
        /// </summary>
        internal int NumberOfFunctionBlocks
        {
            get
            {
                int numFBs = LogicPages.Where(logicPage => logicPage != null && !logicPage.IsGroup).Sum(logicPage => logicPage.NumberOfFunctionBlocks);
                return numFBs;
            }
        }

        /// <summary>
        /// Walks every descendant of the input trees and is false as soon as one IO item has
        /// HasError set; with no IO items it is true.
        /// </summary>
        private bool IsHardwareValid
        {
            get
            {
                return ProjectExtensionMethods.GetAllChildren(HardwareInputs).OfType<IConfigurationItemIo>().All(input => !input.HasError);
            }
        }

        /// <param name="number">Specifies the number of the station.</param>
        protected void InitializeNewStation(uint number)
        {
            // A new station gets one logic page, which becomes current, and a tag name made from
            // the resource name and the station number.
            AddLogicPage();
            CurrentLogicPage = LogicPages[0];

            ElementType = "Station";
            TagName = $"{Resource.ConfigurationStationName} {number}";
        }

        /// <summary>
        /// Gate for adding a non-CPU module. Modules with IOs are refused once 13 or more are
        /// already present, and gateways once two exist. With automatic generation the CPU is
        /// prepared first, and in every case the current CPU's factory must support the module
        /// before it is added and announced.
        /// </summary>
        private bool AddIOModule(IConfigurationItemHardware ioModule)
        {
            if (ioModule is IHardwareModuleWithIos)
            {
                if (Modules?.OfType<IHardwareModuleWithIos>()?.Count() > 12)
                {
                    return false;
                }
            }
            else if (ioModule is IGateway && Modules?.OfType<IGateway>()?.Count() >= 2)
            {
                return false;
            }

            if (AutomaticHardwareGenerationEnabled && !PrepareCPU(ioModule))
            {
                return false;
            }

            if (HardwareModules.CpuModule.Factory.IsItemSupported(ioModule.Factory))
            {
                HardwareModules.AddHardwareModule(ioModule);
                Locator.GetService<IStatusMessageDistributor>()?.DistributeMessage(string.Format(Resource.ConfigurationMessageModuleAdded, ioModule.Name), StatusMessageSeverity.Info, StatusMessageImportance.Normal);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Takes the first non-CPU repository item able to carry the given item, creates an
        /// instance and passes it to AddIOModule; with no such item the result is false.
        /// </summary>
        private bool AddSupportingIOModule(ICreatedConfigurationItem item)
        {
            var ioModuleItem = Locator.GetService<IRepository>().GetItemsSupportingSpecificItem(item.Factory, false, true)?.Where(module => !module.IsCPU).FirstOrDefault();
            return ioModuleItem != null && AddIOModule((IConfigurationItemHardware)ioModuleItem.NewInstance(true));
        }

        /// <summary>
        /// Succeeds at once when PrepareStation succeeds; otherwise it tries to place the item on
        /// an existing IO module and, failing that, adds a supporting IO module.
        /// </summary>
        private bool PrepareModuleConfiguration(IConfigurationItemIoContainer item)
        {
            IRepository repo = Locator.GetService<IRepository>();
            if (PrepareStation(item))
            {
                return true;
            }
            if (Modules == null)
            {
                return false;
            }
            foreach (var module in Modules.OfType<IHardwareModuleWithIos>())
            {
                if (module.CheckIfItemCanBePlacedOnModule(item))
                {
                    return true;
                }
            }

            return AddSupportingIOModule(item);
        }

        /// <summary>
        /// Runs as one undo step. After the CPU is prepared, each station capability that the CPU
        /// does not cover and no module yet supports is met by the first non-CPU repository item
        /// offering it; the first failure stops further additions.
        /// </summary>
        private bool PrepareStation(ICreatedConfigurationItem item = null)
        {
            using (UndoManager.Current.CreateDisposableCollection())
            {
                bool result = PrepareCPU(item);
                if (result)
                {
                    List<string> nonCPUCapabilities = NeededCapabilities.Where(capability => GetNeededCPUCapabilities()?.Contains(capability) == false /*CPU capabilites are subsets of station capabilities, so no duplicates possible when simply filtering*/).ToList();

                    IRepository repo = Locator.GetService<IRepository>();
                    if (nonCPUCapabilities?.Count > 0)
                    {
                        nonCPUCapabilities.ForEach(nonCPUCapability =>
                        {
                            if (!CurrentlySupportedCapabilities.Contains(nonCPUCapability) && result)
                            {
                                IRepositoryItem capabilityItem = repo.GetItems(ModuleTypes.All, repo.HardwareConfigurationItems)?.Where(hardwareItem => !hardwareItem.IsCPU)?.Where(nonCPUItem => nonCPUItem.AreCapabilitiesSupported(new List<string>{ nonCPUCapability }))?.FirstOrDefault();
                                if (capabilityItem != null)
                                {
                                    result = AddIOModule((IConfigurationItemHardware)capabilityItem.NewInstance(true));
                                }
                            }

                        });
                    }

                    // The CPU factory's exclusive capabilities are compared using the part after
                    // the first colon of each entry; the last one also listed in
                    // NeededCapabilities selects the fieldbus run on the CPU.
                    string fieldbusOnCPU = string.Empty;
                    List<string> exCapabilities = HardwareModules?.CpuModule?.Factory.ExclusiveCapabilities;
                    if (exCapabilities?.Count > 0)
                    {
                        exCapabilities.ForEach(exCapability =>
                        {
                            exCapability = exCapability.Split(':')?[1];
                            if (NeededCapabilities.Contains(exCapability))
                            {
                                fieldbusOnCPU = exCapability;
                            }
                        });
                    }
                    // Fieldbus text to gateway mode; no match leaves the gateway deactivated.
                    CpuCop2ViewModelBase.GatewayMode gateway = CpuCop2ViewModelBase.GatewayMode.Deactivated;
                    switch (fieldbusOnCPU)
                    {
                        case MODBUS_CAPABILITY_KEY:
                            gateway = CpuCop2ViewModelBase.GatewayMode.Modbus;
                            break;
                        case PROFINET_CAPABILITY_KEY:
                            gateway = CpuCop2ViewModelBase.GatewayMode.Profinet;
                            break;
                        case ETHERNETIP_CAPABILITY_KEY:
                            gateway = CpuCop2ViewModelBase.GatewayMode.EtherNetIp;
                            break;
                        default:
                            break;
                    }
                    // The gateway is replaced only on a CPU of this family and only when its mode
                    // differs, so a repeated call changes nothing.
                    if (HardwareModules?.CpuModule is CpuCop2ViewModelBase cop2 && cop2.GatewayProtected != gateway)
                    {
                        cop2.ReplaceGateway(gateway, null);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Ensures a CPU that can carry the given item, or the whole station when item is null.
        /// With a CPU present, the required list is the station's CPU needs, plus the current CPU's
        /// own capabilities when downgrades are not allowed so that any replacement is at least as
        /// capable. IO containers must also fit on the CPU module; hardware modules and function
        /// blocks only need capability support; other item types give false.
        /// </summary>
        internal bool PrepareCPU(ICreatedConfigurationItem item)
        {
            IRepository repo = Locator.GetService<IRepository>();
            var neededCapabilities = new List<string>();

            if (HardwareModules?.CpuModule != null)
            {
                neededCapabilities.AddRange(GetNeededCPUCapabilities());
                if (!UserConfiguration.Instance.AllowAutomaticDowngrades)
                {
                    neededCapabilities.AddRange(HardwareModules.CpuModule.Factory?.SupportedCapabilities);
                }

                if (item == null)
                {
                    return UpdateCPU(null, neededCapabilities);
                }

                if (item is IConfigurationItemIoContainer)
                {
                    IRepositoryItem factory = item.Factory;
                    if (factory != null)
                    {
                        neededCapabilities.AddRange(factory.NeededCapabilities);
                    }

                    if (HardwareModules.CpuModule.Factory?.AreCapabilitiesSupported(neededCapabilities) ?? false)
                    {
                        return HardwareModules.CpuModule.CheckIfItemCanBePlacedOnModule(item as IConfigurationItemIoContainer);
                    }

                    // If the CPU cannot be updated, control falls through to the final false.
                    if (UpdateCPU(item, neededCapabilities))
                    {
                        return HardwareModules.CpuModule.CheckIfItemCanBePlacedOnModule(item as IConfigurationItemIoContainer);
                    }
                }
                else if (item is IConfigurationItemHardware || item is IFunctionBlock)
                {
                    if (item.Factory?.NeededCapabilities != null)
                    {
                        neededCapabilities.AddRange(item.Factory?.NeededCapabilities);
                    }

                    if (HardwareModules.CpuModule.Factory?.AreCapabilitiesSupported(neededCapabilities) ?? false)
                    {
                        return true;
                    }

                    return UpdateCPU(item, neededCapabilities);
                }

            }
            else
            {
                // With no CPU and automatic generation off, nothing can be chosen.
                if (!AutomaticHardwareGenerationEnabled)
                {
                    return false;
                }

                IRepositoryItem itemFactoryForCPU;
                if (item == null)
                {
                    // Without an item the first CPU covering the station's CPU needs is taken;
                    // with an item the choice is limited to CPUs supporting that item.
                    itemFactoryForCPU = repo.GetItems(ModuleTypes.All, repo.HardwareConfigurationItems)?.Where(module => module.IsCPU)?.Where(cpu => cpu.AreCapabilitiesSupported(GetNeededCPUCapabilities()))?.FirstOrDefault();
                }
                else
                {
                    itemFactoryForCPU = repo.GetItemsSupportingSpecificItem(item.Factory, true, false)?.Where(cpu => cpu.AreCapabilitiesSupported(GetNeededCPUCapabilities()))?.FirstOrDefault();
                }

                if (itemFactoryForCPU != null)
                {
                    HardwareModules.AddHardwareModule((IConfigurationItemHardware)itemFactoryForCPU.NewInstance(true));
                    Locator.GetService<IStatusMessageDistributor>()?.DistributeMessage(string.Format(Resource.ConfigurationMessageCPUAdded, itemFactoryForCPU.Name), StatusMessageSeverity.Info, StatusMessageImportance.Normal);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks a CPU able to provide the given capabilities. A null list, or an empty list when
        /// downgrades are off, needs no change; with downgrades allowed an empty list still
        /// searches for a CPU.
        /// </summary>
        private bool UpdateCPU(ICreatedConfigurationItem item, List<string> neededCapabilities)
        {
            if (neededCapabilities == null || (!UserConfiguration.Instance.AllowAutomaticDowngrades && neededCapabilities.Count == 0))
            {
                return true; // no capabilities needed for configuration => CPU is sufficient, no update needed
            }

            // Changing the CPU is only permitted under automatic generation.
            if (!AutomaticHardwareGenerationEnabled)
            {
                return false;
            }

            IRepository repo = Locator.GetService<IRepository>();
            using (UndoManager.Current.CreateDisposableCollection())
            {
                IRepositoryItem cpu;
                // With an item the candidates are CPUs supporting that item; without one, any CPU
                // module covering the capabilities.
                if (item != null)
                {
                    cpu = repo.GetItemsSupportingSpecificItem(item.Factory, true, true)?.Where(candidate => candidate.AreCapabilitiesSupported(neededCapabilities)).FirstOrDefault();
                }
                else
                {
                    cpu = repo.GetItems(null, repo.HardwareConfigurationItems)?.Where(module => module.IsCPU && module.AreCapabilitiesSupported(neededCapabilities))?.FirstOrDefault();
                }

                bool validCpuExists = false;
                if (cpu != null)
                {
                    // When the candidate's id differs, a CpuConverter is built for it and success
                    // is reported only if the station's CPU module then carries the candidate's
                    // id.
                    if (HardwareModules?.CpuModule?.Factory.Id != cpu.Id)
                    {
                        CpuConverter conv = new CpuConverter(cpu.Id.ToString());
                        if (HardwareModules?.CpuModule?.Factory.Id == cpu.Id)
                        {
                            Locator.GetService<IStatusMessageDistributor>()?.DistributeMessage(string.Format(Resource.ConfigurationMessageCPUChanged, cpu.Name), StatusMessageSeverity.Info, StatusMessageImportance.Normal);
                            validCpuExists = true;
                        }
                    }
                    else // no changes on CPU needed
                    {
                        validCpuExists = true;
                    }
                }

                return validCpuExists;
            }
        }

        /// <summary>
        /// Without a module the item goes to the first IO module that accepts it at its next free
        /// place, with no container; with a module it goes to the given container on that module.
        /// Failure is logged and gives false.
        /// </summary>
        private bool AddItemToNextAvailableIO(IConfigurationItemIoContainer item, IHardwareModuleWithIos module, IIoHardwareContainer container)
        {
            bool couldAdd = false;

            if (module == null)
            {
                couldAdd =  Modules.OfType<IHardwareModuleWithIos>().Any(mm => mm.AddConfigurationItemIo(null, item));
            }
            else
            {
                couldAdd = module.AddConfigurationItemIo(container, item);
            }

            if (!couldAdd)
            {
                Logger.Error("Item can't be added to any hardware module");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps the CPU filter and logic engine in line with the new CPU; without a CPU the filter
        /// id becomes 0 and the engine null.
        /// </summary>
        private void HardwareModulesOnCpuModuleChanged(ICpuModule last, ICpuModule cpuModule)
        {
            if (cpuModule != null)
            {
                CpuFilter.CurrentCpuId = cpuModule.Factory.Id;
                LogicEngine = cpuModule.LogicEngine;
            }
            else
            {
                CpuFilter.CurrentCpuId = 0;
                LogicEngine = null;
            }
            Logic.ChangeCpuModule(cpuModule);
        }

        /// <summary>
        /// Only HasError changes of input items affect IsValid.
        /// </summary>
        private void ItemOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "HasError")
            {
                OnPropertyChangedNotDirty("IsValid");
            }
        }

        private void LogicPageAdded(LogicPage logicPage)
        {
            if (logicPage != null && !logicPage.IsGroup)
            {
                Compiler.AddLogicPage(logicPage);
            }
        }

        private void LogicPageRemoved(LogicPage logicPage)
        {
            if (logicPage != null && !logicPage.IsGroup)
            {
                Compiler.RemoveLogicPage(logicPage);
            }
        }

        /// <summary>
        /// Runs whenever the compiler's function block count changes. It first pushes the ids of
        /// all current modules to both module filters, then reports a change of the function block
        /// limit only when the count crosses it: going from 299 to 300 flips the flag to false and
        /// blocks further function blocks.
        /// </summary>
        private void NumberOfFunctionBlocksChanged()
        {
            List<int> currModuleIds = new List<int>();
            foreach (var item in HardwareModules.Modules)
            {
                currModuleIds.Add(item.Factory.Id);
            }
            CpuFilter.CurrentModuleIds = currModuleIds;
            Locator.GetService<IRepository>().SetAdditionalModuleFilterIds(currModuleIds);
            if (myIsNumberOfFunctionsBlockBelowMax != NumberOfFunctionBlocks < Station.MaxNumberOfFunctionBlocks)
            {
                myIsNumberOfFunctionsBlockBelowMax = NumberOfFunctionBlocks < Station.MaxNumberOfFunctionBlocks;
                OnIsConfigurationItemAllowed(typeof(IConfigurationItemFunctionBlock), myIsNumberOfFunctionsBlockBelowMax);
            }
        }

        /// <summary>
        /// Asks for confirmation, sends the network configuration YAML to the target, then confirms
        /// the send.
        /// </summary>
        private void SendStationCommand(object o)
        {
            if (Locator.GetService<IDialogFactory>()?.ShowMsgBox(Resource.ConfigurationSendNetworkConfigurationQuestion, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Communication.LoadCommunicationConfigToTarget(myNetworkConfiguration.Yaml);
                Locator.GetService<IDialogFactory>()?.ShowMsgBox(Resource.ConfigurationStationConfigurationSendConfirmation, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Fills TargetXElements from every Hardware and FunctionBlocks element below the target;
        /// each child needs an integer Id attribute or Convert throws. The checksum is optional;
        /// when present the CRC comes from the four bytes at offset 4 of its Base64 value.
        /// </summary>
        private void SetTargetConfiguration(XElement element)
        {
            foreach (var xElement in element.Descendants("Hardware").Elements().Concat(element.Descendants("FunctionBlocks").Elements()))
            {
                TargetXElements[Convert.ToInt32(xElement.Attribute("Id").Value)] = xElement;
            }

            var crcElement = element.Element("Checksum");
            if (crcElement != null)
            {
                var bytes = Convert.FromBase64String(crcElement.Value);
                Crc = BitConverter.ToUInt32(bytes, 4);
            }
        }

        /// <summary>
        /// The system name is the header followed by " 1".
        /// </summary>
        internal override string GetSystemName()
        {
            return $"{Header} 1";
        }

        /// <summary>
        /// A blueprint page with unsaved changes that compiles can first be saved as a new custom
        /// function block; the page is removed afterwards whatever the answer.
        /// </summary>
        private void RemoveLogicPageCommandHandler(object sender)
        {
            if (CurrentLogicPage.IsBlueprint)
            {
                var customLogicPage = (CustomLogicPage)CurrentLogicPage;
                if (customLogicPage.HasUnsavedChanged && customLogicPage.Compiler.Result)
                {
                    if (Locator.GetService<IDialogFactory>()?.ShowMsgBox(Resource.ConfigurationSaveCustomIoConfirmationText, Resource.ConfigurationSaveCFBText, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        var customLogic = (CustomLogicPage)CurrentLogicPage;
                        var result = Locator.GetService<IDialogFactory>()?.ShowCustomFbDialog(customLogic);
                        if (result != null && result.DialogResult)
                        {
                            customLogic.SaveAsNewCustomFunctionBlock(result.TagNames, result.TreeIcon, result.Library);
                        }
                    }
                }
            }
            RemoveLogicPage(CurrentLogicPage);
        }


        /// <summary>
        /// Determines CPU capabilites needed for current station configuration.
        /// </summary>
        /// <returns>List of CPU capabilities needed for current station configuration.</returns>
        private List<string> CollectCurrentConfigurationCapabilityNeeds()
        {
            // Collects without duplicates the capabilities needed by non-CPU modules, by IO
            // hardware on any module with IOs, and by function blocks on the logic pages.
            List<string> result = new List<string>();

            HardwareModules?.Modules?.ForEach(module =>
            {
                if (!module.IsCPU)
                {
                    module?.Factory?.NeededCapabilities.ForEach(capability =>
                    {
                        if (!result.Contains(capability))
                        {
                            result.Add(capability);
                        }
                    });
                }
                if (module is IHardwareModuleWithIos ioModule)
                {
                    ioModule.IoList.ForEach(io =>
                    {
                        if (io is IIoHardware iohardware)
                        {
                            iohardware?.Factory?.NeededCapabilities.ForEach(capability =>
                            {
                                if (!result.Contains(capability))
                                {
                                    result.Add(capability);
                                }
                            });
                        }
                    });
                }
            });

            LogicPages?.ForEach(page =>
            {
                if (page?.PortProviders is ICollectionChanged<IPortProvider> functionBlocks)
                {
                    functionBlocks.Where(fb => fb is IFunctionBlock).ForEach(functionblock =>
                    {
                        functionblock?.Factory?.NeededCapabilities.ForEach(capability =>
                        {
                            if (!result.Contains(capability))
                            {
                                result.Add(capability);
                            }
                        });
                    });
                }
            });

            return result;
        }

        /// <summary>
        /// Under automatic generation the station is prepared for the item first, and a failure
        /// stops the add; capabilities are then synced before the item is placed.
        /// </summary>
        public bool AddItemIo(IConfigurationItemIoContainer item, IHardwareModuleWithIos module = null, IIoHardwareContainer container = null)
        {
            if (AutomaticHardwareGenerationEnabled && !PrepareModuleConfiguration(item))
            {
                return false;
            }
            SyncCapabilities();
            return AddItemToNextAvailableIO(item, module, container);
        }

        /// <summary>
        /// Hardware modules first get the terminal type matching the default. Within one undo step
        /// a CPU is added directly and success means a CPU module is now present; any other item
        /// goes through the checks of AddIOModule.
        /// </summary>
        public bool AddModule(IConfigurationItemHardware item)
        {
            if (item is IHardwareModule hardwareModule)
            {
                hardwareModule.TerminalType = DefaultTerminalType == TerminalTypes.Screw ? Terminals.ScrewTerminal : Terminals.SpringLoadedTerminal;
            }

            using (UndoManager.Current.CreateDisposableCollection())
            {
                if (item != null && item.Factory.IsCPU)
                {
                    HardwareModules.AddHardwareModule(item);
                    return HardwareModules?.CpuModule != null;
                }

                return AddIOModule(item);
            }
        }

        /// <summary>
        /// Re-raises the current page notification so views refresh after page contents change.
        /// </summary>
        public void InvokeLogicPageChanged()
        {
            OnPropertyChangedNotDirty(nameof(CurrentLogicPage));
        }

        /// <summary>
        /// Duplicates are ignored; the first gateway added becomes current, and each new gateway is
        /// also registered with the compiler, which needs it to implement
        /// IConfigurationItemGateway.
        /// </summary>
        public void AddGateway(IGateway gateway)
        {
            if (!Gateways.Contains(gateway))
            {
                Gateways.Add(gateway);
                if (CurrentGateway == null)
                {
                    CurrentGateway = gateway;
                }

                Compiler.AddGateway((IConfigurationItemGateway)gateway);
            }
        }

        /// <summary>
        /// Each new input node gets a synchronizer that attaches the HasError watcher to children
        /// as they are added and detaches it on removal, re-raising IsValid each time; the
        /// synchronizer is stored for RemoveInputs.
        /// </summary>
        public void AddInputs(ITreeViewItem inputs)
        {
            if (!HardwareInputs.Contains(inputs))
            {
                HardwareInputs.Add(inputs);
                myInputSynchronizers.Add(inputs, inputs.Children.OnUpdateCollection(item =>
                {
                    item.PropertyChanged += ItemOnPropertyChanged;
                    OnPropertyChangedNotDirty("IsValid");
                }, item =>
                {
                    item.PropertyChanged -= ItemOnPropertyChanged;
                    OnPropertyChangedNotDirty("IsValid");
                }).Init());
            }
        }

        /// <summary>
        /// Dispatches by type: a logic page registers itself, hardware is added to the modules, an
        /// IO container goes through AddItemIo and returns its result, and a logic item factory
        /// becomes a jump label. One item can match several of these branches.
        /// </summary>
        public bool AddItem(IConfigurationItem item)
        {
            (item as LogicPage)?.AddLogicPage();

            if (item is IConfigurationItemHardware hardwareItem)
            {
                HardwareModules.AddHardwareModule(hardwareItem);
            }

            if (item is IConfigurationItemIoContainer container)
            {
                return AddItemIo(container);
            }

            if (item is ILogicItemFactory factory)
            {
                AddJumpLabel(factory);
            }

            return true;
        }

        /// <summary>
        /// Only jump label and CPU marker sink factories are accepted, each into its own node;
        /// duplicates are ignored.
        /// </summary>
        public void AddJumpLabel(ILogicItemFactory jumpLabel)
        {
            if (jumpLabel is JumpLabelSinkFactory && !myJumpLabels.Children.Contains(jumpLabel))
            {
                myJumpLabels.Children.Add(jumpLabel);
            }
            if (jumpLabel is CpuMarkerSinkFactory && !myCpuMarker.Children.Contains(jumpLabel))
            {
                myCpuMarker.Children.Add(jumpLabel);
            }
        }

        public void AddLogicPage()
        {
            var logicpage = new LogicPage();
            logicpage.AddLogicPage();
            CurrentLogicPage = logicpage;
        }

        public void AddOutputs(ITreeViewItem outputs)
        {
            if (!HardwareOutputs.Contains(outputs))
            {
                HardwareOutputs.Add(outputs);
            }
        }

        /// <summary>
        /// A CPU may only be removed when it is the last module; every other item passes.
        /// </summary>
        public bool CanRemoveItem(ITreeViewItem item)
        {
            return !(item is ICpuModule) || !(Modules.Count > 1);
        }

        /// <summary>
        /// Notifies the single ConfigurationChanged subscriber, if any.
        /// </summary>
        public void OnIsConfigurationItemAllowed(Type type, bool allowed)
        {
            myIsConfigurationItemAllowed?.Invoke(type, allowed);
        }

        /// <summary>
        /// Removing the current gateway makes the first remaining one current, or null when none is
        /// left; the compiler is told in every case.
        /// </summary>
        public void RemoveGateway(IGateway gateway)
        {
            Gateways.Remove(gateway);
            if (ReferenceEquals(CurrentGateway, gateway))
            {
                CurrentGateway = Gateways.FirstOrDefault();
            }
            
            Compiler.RemoveGateway((IConfigurationItemGateway)gateway);
        }

        /// <summary>
        /// Detaches the stored synchronizer before forgetting it; unknown nodes are ignored.
        /// </summary>
        public void RemoveInputs(ITreeViewItem inputs)
        {
            if (HardwareInputs.Contains(inputs))
            {
                HardwareInputs.Remove(inputs);
                myInputSynchronizers[inputs].DeInit();
                myInputSynchronizers.Remove(inputs);
            }
        }

        /// <summary>
        /// A factory removes every IO container created from it on every IO module, working on a
        /// copy of each IO list because removal changes it. A hardware module is removed from the
        /// station; an IO port or container is removed from its module together with its port
        /// providers. Capabilities are then re-evaluated.
        /// </summary>
        public void RemoveItem(ITreeViewItem item)
        {
            if (item is IItemFactory factory)
            {
                foreach (var module in Modules.OfType<IHardwareModuleWithIos>())
                {
                    foreach (IConfigurationItemIoContainer remove in module.IoList.ToList())
                    {
                        if (remove.Factory == factory)
                        {
                            module.RemoveContainerAndPortProviders(remove);
                        }
                    }
                }
            }

            if (item is IHardwareModule hardwareModule)
            {
                HardwareModules.RemoveHardwareModule(hardwareModule);
            }

            IConfigurationItemIo ioPort = item as IConfigurationItemIo;
            IConfigurationItemIoContainer ioContainer = ioPort?.IoContainer ?? item as IConfigurationItemIoContainer;

            if (ioContainer != null)
            {
                if (ioContainer.ConfigurationItemHardwareModule is IHardwareModuleWithIos hardwareModuleWithIos)
                {
                    hardwareModuleWithIos.RemoveContainerAndPortProviders(ioContainer);
                }
            }

            StationCapabilitiesChanged();
        }

        public void RemoveJumpLabel(ILogicItemFactory jumpLabel)
        {
            myJumpLabels.Children.Remove(jumpLabel);
            myCpuMarker.Children.Remove(jumpLabel);
        }

        /// <summary>
        /// Null is ignored. A page with logic items is removed only after the user confirms, with
        /// No as the default. The removal is one undo step, and an empty station receives a fresh
        /// page so at least one page always exists.
        /// </summary>
        public void RemoveLogicPage(LogicPage pageToRemove)
        {
            if (pageToRemove == null)
            {
                return;
            }

            if (pageToRemove.ConfigurationItemsLogic.Any() && Locator.GetService<IDialogFactory>()?.ShowMsgBox(string.Format(Resource.ConfigurationDeleteLogicPageMessageBoxText, pageToRemove.Name), Resource.ConfigurationDeleteLogicPageMessageBoxHeader, MessageBoxButton.YesNo, MessageBoxImage.Question, string.Empty, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            using (UndoManager.Current.CreateDisposableCollection())
            {
                pageToRemove.RemoveLogicPage();

                if (!LogicPages.Any())
                {
                    AddLogicPage();
                }
            }
        }

        public void RemoveOutputs(ITreeViewItem outputs)
        {
            HardwareOutputs.Remove(outputs);
        }

        /// <summary>
        /// A failing YAML assignment is logged with the received text and the previous
        /// configuration stays in place.
        /// </summary>
        public void SetNetworkConfiguration(string yamlFile)
        {
            try
            {
                myNetworkConfiguration.Yaml = yamlFile;
            }
            catch (Exception)
            {
                Logger.Error("Received yaml file was corrupted \n{0}", yamlFile);
                return;
            }
        }

        /// <summary>
        /// Each module and gateway is renamed once, even when it appears in both collections.
        /// </summary>
        public override void UpdateName()
        {
            base.UpdateName();
            foreach (var config in Modules.Union(Gateways).Distinct())
            {
                config.UpdateName();
            }
        }

        /// <summary>
        /// Recomputes the target configuration and reads the CRC from its Base64 string the same
        /// way as on load.
        /// </summary>
        public void UpdateTargetCrc()
        {
            myTargetConfiguration.Update();
            byte[] bytes = Convert.FromBase64String(myTargetConfiguration.CrcString);
            Crc = BitConverter.ToUInt32(bytes, 4);
        }

        /// <summary>
        /// Only acts under automatic generation. On success all modules get the default terminal
        /// type again; otherwise a warning reports unsupported capabilities. The capability list is
        /// synced in both cases.
        /// </summary>
        public void StationCapabilitiesChanged()
        {
            if (!AutomaticHardwareGenerationEnabled)
            {
                return;
            }
            if (PrepareStation())
            {
                foreach (IHardwareModule hardwareModule in Modules)
                {
                    hardwareModule.TerminalType = DefaultTerminalType == TerminalTypes.Screw ? Terminals.ScrewTerminal : Terminals.SpringLoadedTerminal;
                }
            }
            else
            {
                Locator.GetService<IStatusMessageDistributor>()?.DistributeMessage(Resource.ConfigurationMessageSomeCapabilitiesNotSupported, StatusMessageSeverity.Warning, StatusMessageImportance.Normal);
            }
            SyncCapabilities();
        }

        /// <summary>
        /// Returns list of capabilities that have to be described by the used CPU module, determined from current station configuration.
        /// </summary>
        /// <returns>List of needed CPU capabilites of current configuration.</returns>
        public List<string> GetNeededCPUCapabilities()
        {
            List<string> neededCPUCapabilities = CollectCurrentConfigurationCapabilityNeeds();
            IRepository repo;

            if (!AutomaticHardwareGenerationEnabled)
            {
                return HardwareModules?.CpuModule?.Factory.SupportedCapabilities ?? neededCPUCapabilities;
            }

            repo = Locator.GetService<IRepository>();
            if (NeededCapabilities.Count > 0)
            {
                NeededCapabilities.ForEach(capability =>
                {
                    if (repo.GetItems(ModuleTypes.All, repo.HardwareConfigurationItems)?.Where(item => item.IsCPU)?.Any(cpuItem => cpuItem.AreCapabilitiesSupported( new List<string> { capability } )) == true)
                    {
                        neededCPUCapabilities.Add(capability);
                    }
                });

                List<string> remainingCapabilities = NeededCapabilities.Where(capability => !neededCPUCapabilities.Contains(capability)).ToList();

                remainingCapabilities.ForEach(capability =>
                {
                    IRepositoryItem capabilityItem = repo.GetItems(ModuleTypes.All, repo.HardwareConfigurationItems)?.Where(item => !item.IsCPU)?.FirstOrDefault(nonCPUItem => nonCPUItem.AreCapabilitiesSupported(new List<string> { capability }));

                    if (capabilityItem != null)
                    {
                        List<string> capabilityItemCapaNeeds = capabilityItem.NeededCapabilities;
                        neededCPUCapabilities.AddRange(capabilityItemCapaNeeds);
                    }
                });
            }
            return neededCPUCapabilities;

        }

        /// <summary>
        /// Updates the needed capabilities of the station, after capabilities change.
        /// </summary>
        public void SyncCapabilities()
        {
            List<string> capabilitiesNotSupported = NeededCapabilities.Where(capability => !CurrentlySupportedCapabilities.Contains(capability)).ToList();
            if (capabilitiesNotSupported?.Count > 0)
            {
                capabilitiesNotSupported.ForEach(capability =>
                {
                    NeededCapabilities.Remove(capability);
                });
            }
            var cpumodule = (HardwareModules?.CpuModule as CpuCop2ViewModelBase);
            if (cpumodule == null || cpumodule.GatewayProtected == null || cpumodule.GatewayProtected == CpuCop2ViewModelBase.GatewayMode.Deactivated)
            {
                return;
            }
            if (cpumodule.GatewayProtected == CpuCop2ViewModelBase.GatewayMode.Modbus && !NeededCapabilities.Contains(MODBUS_CAPABILITY_KEY))
            {
                NeededCapabilities.Add(MODBUS_CAPABILITY_KEY);
                NeededCapabilities.Remove(PROFINET_CAPABILITY_KEY);
                NeededCapabilities.Remove(ETHERNETIP_CAPABILITY_KEY);
            }
            else if (cpumodule.GatewayProtected == CpuCop2ViewModelBase.GatewayMode.Profinet && !NeededCapabilities.Contains(PROFINET_CAPABILITY_KEY))
            {
                NeededCapabilities.Add(PROFINET_CAPABILITY_KEY);
                NeededCapabilities.Remove(MODBUS_CAPABILITY_KEY);
                NeededCapabilities.Remove(ETHERNETIP_CAPABILITY_KEY);
            }
            else if (cpumodule.GatewayProtected == CpuCop2ViewModelBase.GatewayMode.EtherNetIp && !NeededCapabilities.Contains(ETHERNETIP_CAPABILITY_KEY))
            {
                NeededCapabilities.Add(ETHERNETIP_CAPABILITY_KEY);
                NeededCapabilities.Remove(PROFINET_CAPABILITY_KEY);
                NeededCapabilities.Remove(MODBUS_CAPABILITY_KEY);
            }
        }

        /// <summary>
        /// The new station becomes the project's current station before its first page and tag name
        /// are set up.
        /// </summary>
        public static Station CreateNewStation(uint number)
        {
            Station station = new Station();
            Project.CurrentProject.CurrentStation = station;
            station.InitializeNewStation(number);
            return station;
        }

        /// <summary>
        /// Hardware can be edited only when the user may change modules, the project is not
        /// connected and the current station's logic is not simulating.
        /// </summary>
        internal static bool IsHardwareEditable()
        {
            return Project.CurrentProject.UserManagement.CurrentUser.ChangeModule && !Project.CurrentProject.IsConnected && !Project.CurrentProject.CurrentStation.Logic.IsSimulating;
        }

        /// <summary>
        /// Orders IO containers by the hardware module id of their parent and then by name, using
        /// ordinal comparison; ids 2 and 5 give -1, and equal ids fall back to the names. Both
        /// items must be containers whose parent is configuration hardware.
        /// </summary>
        private class IoContainerComparer : IComparer<ITreeViewItem>
        {
            public int Compare(ITreeViewItem x, ITreeViewItem y)
            {
                int xId = (((Interfaces.IContainer)x).Parent as IConfigurationItemHardware).HardwareModuleId;
                int yId = (((Interfaces.IContainer)y).Parent as IConfigurationItemHardware).HardwareModuleId;

                return xId < yId ? -1 : (xId > yId ? 1 : String.Compare(x.Name, y.Name, StringComparison.Ordinal));
            }
        }

        /// <summary>
        /// Fails group pages whose custom function block library mode is below Show; every other
        /// item, including one without a library, passes.
        /// </summary>
        public class LibraryModeFilter : Filter
        {
            public override FilterStatus Check(ITreeViewItem item)
            {
                FilterStatus status = FilterStatus.Checked;
                if ((item as GroupLogicPage)?.CustomFunctionBlock?.Library?.LibraryMode < LibraryMode.Show) status = FilterStatus.Failed;
                return status;
            }
            /// <summary>
            /// Re-applies the filter after library modes change.
            /// </summary>
            public void Update()
            {
                base.UpdateFilter();
            }
        }
    }
}
