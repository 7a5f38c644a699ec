/*
 * Holds a whole configuration project as the root tree item. It owns the stations, libraries,
 * registry, log messages, users, description, report settings and dynamic resources, and it writes
 * them to XML and reads them back. Both constructors run Init first; Init makes the new instance
 * the static current project, which disposes the previous one, and installs a fresh undo manager.
 * Default content or the loaded file's content is applied next, and IsInitialized is set last, so
 * loading does not mark the project dirty. A loaded ProjectFile is reused for XML, hash and saving
 * until the first edit drops it, and an auto-save timer writes a backup while the project is
 * dirty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using NLog;
using MeldaRo.Global.Contracts;
using MeldaRo.Global.Contracts.GUI.Extensions;
using MeldaRo.Gui.Interfaces;
using MeldaRo.Localization;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.LedViewModels;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.ProjectConfiguration.Undo;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.Tools.Undo;
using Application = System.Windows.Application;

namespace MeldaRo.ProjectConfiguration
{
    [ConfigurationTagAttribute("Configuration")]
    public sealed class Project : ConfigurationItemBase, ICurrentConfigurationItemProvider, IDisposable, IZoomableView
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Backing field for CurrentProject, replaced from Init each time a Project is constructed.
        /// </summary>
        private static Project currentProject;
        /// <summary>
        /// Text filter used by SearchHits and, together with myViewFilter, by ProjectFilter to
        /// decide which tree items are visible.
        /// </summary>
        private readonly StringComparisonFilter mySearchFilter = new StringComparisonFilter();
        /// <summary>
        /// Raises AutoSaveTimerOnTick. SetTimerInterval sets its interval and starts or stops it
        /// from the user settings.
        /// </summary>
        private readonly DispatcherTimer myAutoSaveTimer = new DispatcherTimer();
        /// <summary>
        /// Local copy of the verification state. AcceptVerifiedToken copies into it, and
        /// GetProjectFile copies it onto files it builds from scratch.
        /// </summary>
        private readonly VerifiedToken myVerifiedToken = new VerifiedToken();
        /// <summary>
        /// Its view is set through the write-only CurrenView property and feeds ProjectFilter
        /// together with mySearchFilter.
        /// </summary>
        private readonly ViewFilter myViewFilter = new ViewFilter();

        /// <summary>
        /// Exposes a shared command from MeldaRoCommands so the property view can show it as a
        /// button; the same applies to the three command properties below.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Project)]
        [DisplayType(DisplayTypes.Button, 1, CommandName = "EditText", CommandPath = "OpenDescriptionDialog", ResourceName = "DescriptionText")]
        public ICommand OpenDescriptionDialog { get; } = MeldaRoCommands.EditProjectDescription;

        [DisplayCategory(DisplayCategoryAttribute.Categories.Project)]
        [DisplayType(DisplayTypes.Button, 0, CommandName = "OpenEditor", CommandPath = "OpenLogMessageEditor")]
        public ICommand OpenLogMessageEditor { get; } = MeldaRoCommands.EditLogMessages;

        [DisplayCategory(DisplayCategoryAttribute.Categories.Project)]
        [DisplayType(DisplayTypes.Button, 3, CommandName = "EditText", CommandPath = "ReportFrontPageButton", ResourceName = "ReportFrontPageText")]
        public ICommand ReportFrontPageButton { get; } = MeldaRoCommands.EditReportFrontPage;

        [DisplayCategory(DisplayCategoryAttribute.Categories.Project)]
        [DisplayType(DisplayTypes.Button, 1, CommandName = "EditText", CommandPath = "UserManagerButton", ResourceName = "User")]
        public ICommand UserManagerButton { get; } = MeldaRoCommands.OpenUserManager;

        private ITreeViewItem myCurrentConfigurationItem;
        private Station myCurrentStation;
        private string myFileName;
        private bool myIsConnected;
        private bool myIsInitialized;
        /// <summary>
        /// Read through IsProjectDirty and written only by SetProjectDirty, which changes it only
        /// after initialization.
        /// </summary>
        private bool myIsProjectDirtyFlag;
        private bool myIsReportDirty;
        private bool myIsVerified;
        /// <summary>
        /// Set only by the loading constructor. While it is non-null, GetConfiguration, ProjectHash
        /// and GetProjectFile return the stored file content instead of rebuilding it, so it is
        /// dropped through SetProjectDirty(true, true) once the model changes.
        /// </summary>
        private ProjectFile myLoadedProjectFile;
        private uint myNumberOfConnectedStations;
        private ProjectRegistry myRegistry;

        [DisplayCategory(DisplayCategoryAttribute.Categories.Configuration)]
        [DisplayType(DisplayTypes.Text, 0)]
        [UsedImplicitly]
        public string FileName
        {
            get { return myFileName; }
            set
            {
                if (value == myFileName)
                {
                    return;
                }
                myFileName = value;
                // Raised through OnPropertyChangedNotDirty, the same path used by the other state
                // properties of this class.
                OnPropertyChangedNotDirty(nameof(FileName));
            }
        }

        /// <summary>
        /// Counts are returned as text for the property view and read from the current station.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.Text, 0)]
        [UsedImplicitly]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string NumberOfModules => CurrentStation.Modules.Count.ToString();

        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.Text, 1)]
        [UsedImplicitly]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string NumberOfGateways => CurrentStation.Gateways.Count.ToString();

        /// <summary>
        /// Read from the first module only when it is a CpuBaseViewModel. Any other first module,
        /// or a station without modules, yields null.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.Text, 2)]
        [UsedImplicitly]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string ConstructionLevel => (CurrentStation.Modules.FirstOrDefault() as CpuBaseViewModel)?.ConstructionLevel;

        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.Text, 3)]
        [UsedImplicitly]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string ModuleVersionCode => (CurrentStation?.Modules.FirstOrDefault() as CpuBaseViewModel)?.ModuleVersionCode;

        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.Text, 4)]
        [UsedImplicitly]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string HardwareVersion => (CurrentStation.Modules.FirstOrDefault() as CpuBaseViewModel)?.HardwareVersion;

        public ProjectChecker ProjectChecker { get; private set; }

        public static Project CurrentProject
        {
            get { return currentProject; }
            private set
            {
                // The previous project is disposed before being replaced, which stops its
                // auto-save timer so it no longer writes backups.
                currentProject?.Dispose();
                currentProject = value;
            }
        }

        /// <summary>
        /// Skips log message slots with empty text. It is recomputed on each read, so Init raises
        /// its change whenever LogMessages changes.
        /// </summary>
        public IEnumerable<LogMessageViewModel> AvailableLogMessages => LogMessages.Where(message => !string.IsNullOrEmpty(message.Message));

        public ViewType CurrenView
        {
            // Write-only; the view is forwarded to myViewFilter, which is part of ProjectFilter.
            set { myViewFilter.CurrentView = value; }
        }

        public ITreeViewItem CurrentConfigurationItem
        {
            get { return myCurrentConfigurationItem; }
            set
            {
                // Null is ignored, so the current item can never be cleared once set.
                if (value == myCurrentConfigurationItem || value == null)
                {
                    return;
                }
                // The old item is deselected before the new one is selected, so at most one item
                // is marked current through this setter.
                if (myCurrentConfigurationItem != null)
                {
                    myCurrentConfigurationItem.DeSelectAsCurrentConfigurationItem();
                }
                myCurrentConfigurationItem = value;
                if (myCurrentConfigurationItem != null)
                {
                    myCurrentConfigurationItem.SelectAsCurrentConfigurationItem();
                    Logger.Info("Current Element: {0}", myCurrentConfigurationItem.GetType().Name);
                    OnPropertyChangedNotDirty(nameof(CurrentConfigurationItem));
                }
            }
        }

        public Station CurrentStation
        {
            get { return myCurrentStation; }
            set
            {
                if (value.Equals(myCurrentStation))
                {
                    return;
                }
                // Moves the CPU filter in ProjectLibraries from the old station to the new one, so
                // the libraries follow the CPU of the selected station.
                if (CurrentStation != null)
                {
                    ProjectLibraries.RemoveFilter(CurrentStation.CpuFilter);
                }
                myCurrentStation = value;
                // Switching the station also makes it the current tree item.
                CurrentConfigurationItem = value;
                if (CurrentStation != null)
                {
                    ProjectLibraries.AddFilter(CurrentStation.CpuFilter);
                    // A handler is added on every switch to this station; any property change of
                    // the station re-raises NumberOfModules.
                    CurrentStation.PropertyChanged += (s, e) => OnPropertyChangedNotDirty(nameof(NumberOfModules));
                }
                OnPropertyChangedNotDirty(nameof(CurrentStation));
            }
        }

        public DynamicResources DynamicResources { get; private set; }

        public string FilterText
        {
            get { return mySearchFilter.FilterText; }
            // Changing the text re-raises SearchHits so bound views evaluate the filter again.
            set { mySearchFilter.FilterText = value; OnPropertyChangedNotDirty(nameof(SearchHits)); }
        }

        /// <summary>
        /// Checks every registry item against the search filter and returns the hits as a list.
        /// </summary>
        public IEnumerable<ITreeViewItem> SearchHits => Registry.Items.Where(item => mySearchFilter.Check(item).IsChecked()).ToList();

        public override XElement GuiConfiguration
        {
            get
            {
                // Starts from the base element and adds the project-level attributes that the
                // setter below reads back.
                var configuration = base.GuiConfiguration;
                configuration.SetAttributeValue("Version", 2.1);
                configuration.SetAttributeValue("Language", LocalizationManager.Culture.TwoLetterISOLanguageName);
                // Steps are joined with commas; the Init defaults give "4,25,100,1000".
                configuration.SetAttributeValue("SimulationSteps", string.Join(",", SimulationSteps));
                configuration.SetAttributeValue("ToolVersion", VersionTools.GetCurrentVersion());
                // ToolID is written only when IsOriginalTool returns false.
                if (!ToolVersionTools.IsOriginalTool())
                {
                    configuration.SetAttributeValue("ToolID", ToolID);
                }
                return configuration;
            }
            set
            {
                // The base configuration is applied first. A missing SimulationSteps attribute
                // keeps the current list, which on load holds the Init defaults.
                base.GuiConfiguration = value;
                var simulationSteps = value.Attribute("SimulationSteps");
                if (simulationSteps != null)
                {
                    // Clear and Add raise CollectionChanged, which sets IsProjectDirty, but that
                    // setter does nothing before IsInitialized is true, so loading does not mark
                    // the project dirty.
                    SimulationSteps.Clear();
                    // Empty entries are dropped, so "4,,25" yields 4 and 25. A non-numeric entry
                    // makes int.Parse throw, and the loading constructor catches that and reports
                    // it as a load error.
                    foreach (var step in simulationSteps.Value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse))
                    {
                        SimulationSteps.Add(step);
                    }
                }

                // An unsupported ToolID is rejected with a version error. The only way past it is
                // for compatibility mode to be enabled and IsOriginalTool to be true.
                if (!ToolVersionTools.CheckIsSupportedByTool(value.Attribute("ToolID")))
                {
                    if (!UserConfiguration.Instance.IsCompatibilityModeEnabled || !ToolVersionTools.IsOriginalTool())
                    {
                        // The loading constructor sets myLoadedProjectFile before applying
                        // GuiConfiguration, so its Filename is available here.
                        MeldaRoError.Throw(ErrorTypes.ProjectFileVersionError, myLoadedProjectFile.Filename);
                    }
                }
            }
        }

        public bool IsConnected
        {
            get { return myIsConnected; }
            set
            {
                if (value.Equals(myIsConnected))
                {
                    return;
                }
                myIsConnected = value;
                // Connected counts every station and disconnected gives 0; with one station,
                // connecting sets 1.
                NumberOfConnectedStations = (uint)(myIsConnected ? Stations.Count : 0);
                OnPropertyChangedNotDirty(nameof(IsConnected));
            }
        }

        public bool IsInitialized
        {
            get { return myIsInitialized; }
            // There is no equality check. Each set to true initializes every station again, marks
            // the report dirty and clears the undo history.
            set
            {
                myIsInitialized = value;
                if (myIsInitialized)
                {
                    foreach (var station in Stations)
                    {
                        station.IsInitialized();
                    }
                    IsReportDirty = true;
                    // Clearing undo here means the steps taken while building or loading cannot be
                    // undone.
                    UndoManager.Current.Clear();
                }
            }
        }

        public bool IsProjectDirty
        {
            get { return myIsProjectDirtyFlag; }
            set
            {
                // Writes before initialization are ignored. Passing true as the second argument
                // drops the cached loaded file whenever the project becomes dirty.
                if (IsInitialized)
                {
                    SetProjectDirty(value, true);
                }
            }
        }

        public bool IsReportDirty
        {
            get { return myIsReportDirty; }
            set
            {
                if (value.Equals(myIsReportDirty))
                {
                    return;
                }
                myIsReportDirty = value;
                OnPropertyChangedNotDirty(nameof(IsReportDirty));
            }
        }

        /// <summary>
        /// True for a project with no stations, because All on an empty sequence returns true.
        /// </summary>
        public bool IsValid => Stations.All(station => station.IsValid);

        public bool IsVerified
        {
            get { return myIsVerified; }
            private set
            {
                if (value == myIsVerified)
                {
                    return;
                }
                // A change in verification dirties the project. The cached file is dropped only
                // after initialization, so accepting the file's own token while loading keeps the
                // loaded file.
                SetProjectDirty(true, IsInitialized);
                myIsVerified = value;
                OnPropertyChangedNotDirty(nameof(IsVerified));
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public ObservableCollection<LogMessageViewModel> LogMessages { get; private set; }

        public uint NumberOfConnectedStations
        {
            get { return myNumberOfConnectedStations; }
            set
            {
                if (value == myNumberOfConnectedStations)
                {
                    return;
                }
                myNumberOfConnectedStations = value;
                OnPropertyChangedNotDirty(nameof(NumberOfConnectedStations));
            }
        }

        public ProjectDescriptionViewModel ProjectDescription { get; private set; }

        /// <summary>
        /// A loaded file supplies its stored hash. Otherwise the hash is computed from XML built by
        /// GetConfiguration on each read.
        /// </summary>
        public byte[] ProjectHash => myLoadedProjectFile?.Hash ?? ProjectFile.GetHash(GetConfiguration());

        [UsedImplicitly]
        public ProjectLibraries ProjectLibraries { get; private set; }

        public ProjectRegistry Registry
        {
            get { return myRegistry; }
            private set
            {
                if (Equals(value, myRegistry))
                {
                    return;
                }
                myRegistry = value;
                OnPropertyChangedNotDirty(nameof(Registry));
            }
        }

        public ReportFrontPageSettings ReportFrontPageSettings { get; private set; }

        public ObservableCollectionEx<int> SimulationSteps { get; private set; }

        public ICollectionChanged<Station> Stations { get; private set; }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public UserManagement UserManagement { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public ObservableCollection<UserConfigurationViewModel> Users { get; private set; }

        public double ZoomFactor { get; set; }

        internal LedTimer LedTimer { get; private set; }

        internal IsVisibleVisitor ProjectFilter { get; private set; }

        /// <summary>
        /// Written as the ToolID attribute by GuiConfiguration when IsOriginalTool is false.
        /// </summary>
        public string ToolID => "f4a541b6-437e-11e6-beb8-9e71128cae77";

        public Project()
        {
            // Builds a new project with 64 empty log message slots, one station and a creation
            // note. IsInitialized comes last, so none of this counts as a change.
            Init();
            Users = UserConfigurationViewModel.CreateDefaultUsers();
            // Slot numbers start at 1: i runs from 0 to 63 and Number is i + 1, so the slots are
            // numbered 1 to 64.
            for (uint i = 0; i < 64; i++)
            {
                LogMessages.Add(new LogMessageViewModel { Number = i + 1 });
            }
            var station = Station.CreateNewStation(1);
            AddStation(station);
            ProjectDescription.Notes.Add(new ProjectDescriptionViewModel.Note { Text = Resource.ConfigurationProjectCreation });
            IsInitialized = true;
            Logger.Info("Project Created");
        }

        public Project(ProjectFile projectFile)
        {
            try
            {
                // Must be set before GuiConfiguration is applied, because the version check reads
                // its Filename.
                myLoadedProjectFile = projectFile;
                Init();
                // Accepting the token before IsInitialized is set keeps the loaded file cached, as
                // explained at IsVerified.
                AcceptVerifiedToken(projectFile.VerifiedToken);
                GuiConfiguration = projectFile.Configuration;
                FileName = projectFile.Filename;
                // Users come only from the file. Unlike a new project, no default users are
                // created, so a file without UserViewModel elements gives an empty list.
                Users = new ObservableCollection<UserConfigurationViewModel>();
                foreach (var userConfiguration in projectFile.Configuration.Descendants("UserViewModel"))
                {
                    Users.Add(new UserConfigurationViewModel { GuiConfiguration = userConfiguration });
                }
                foreach (var logMessageConfiguration in projectFile.Configuration.Descendants("LogGeneratorMessage"))
                {
                    LogMessages.Add(new LogMessageViewModel { GuiConfiguration = logMessageConfiguration });
                }
                ProjectLibraries.GuiConfiguration = projectFile.Configuration.Element("ProjectLibraries");
                // Descendants searches the whole XML tree, so every Station element at any depth
                // becomes a station, in document order. Each AddStation makes that station
                // current, and the first station is then selected again below.
                foreach (var stationConfiguration in projectFile.Configuration.Descendants("Station"))
                {
                    AddStation(new Station(false) { GuiConfiguration = stationConfiguration });
                }
                CurrentStation = Stations[0];
                XElement projectDescriptionConfiguration = projectFile.Configuration.Element("ProjectDescription");
                // Optional sections: when the element is missing, the defaults created in Init
                // stay.
                if (projectDescriptionConfiguration != null)
                {
                    ProjectDescription.GuiConfiguration = projectDescriptionConfiguration;
                }
                XElement reportFrontPageConfiguration = projectFile.Configuration.Element(ConfigurationFileTagNames.FrontPageSettigs);
                if (reportFrontPageConfiguration != null)
                {
                    ReportFrontPageSettings.Configuration = reportFrontPageConfiguration;
                }
                XElement dynamicResourcesConfiguration = projectFile.Configuration.Element("DynamicResources");
                if (dynamicResourcesConfiguration != null)
                {
                    DynamicResources.Configuration = dynamicResourcesConfiguration;
                }
                // Selects the project itself as the tree item, replacing the station selected by
                // the calls above.
                CurrentConfigurationItem = this;
                CurrentStation.AutomaticHardwareGenerationEnabled = UserConfiguration.Instance.AutomaticModuleConfigurationActivatedInLoadedProjects;
                IsInitialized = true;
            }
            catch (Exception exception)
            {
                // Any exception from the steps above, including the version error from
                // GuiConfiguration, is passed to MeldaRoError.Throw with the project file name.
                MeldaRoError.Throw(exception, ErrorTypes.ProjectFileLoadErrorText, projectFile.Filename);
            }
        }

        private void Init()
        {
            // Clears the clipboards and filters left by a previous project. It then registers this
            // instance as CurrentProject, which disposes the old one, and installs a new undo
            // manager before any child objects are created.
            Clipboard.Clear();
            LogicPageCommandHandler.ClearClipboard();
            Locator.GetService<FilterLocator>().ClearAllFilters();
            CurrentProject = this;
            UndoManager.Current = new CompilerUndoManager();
            ProjectFilter = new IsVisibleVisitor(new IFilter<ITreeViewItem>[] { myViewFilter, mySearchFilter });
            Stations = new ObservableCollectionEx<Station>();
            ProjectLibraries = new ProjectLibraries();
            Registry = new ProjectRegistry();
            LedTimer = new LedTimer();
            ProjectChecker = new ProjectChecker();
            DynamicResources = new DynamicResources();
            BaseType = BaseType.Project;
            ElementType = Resource.ConfigurationProject;
            TreeIcon = "TreeFolderColored";
            TagName = Resource.ConfigurationDefaultProjectName;
            ZoomFactor = 1;
            // From here on, Children mirror Stations and ProjectFilter watches Children, so each
            // added station becomes a filtered tree node.
            Stations.SynchronizeCollectionTo(Children);
            ProjectFilter.AddObservableCollection(Children);
            LogMessages = new NotifyObservableCollection<LogMessageViewModel>();
            LogMessages.CollectionChanged += (sender, args) => OnPropertyChangedNotDirty(nameof(AvailableLogMessages));
            ProjectDescription = new ProjectDescriptionViewModel();
            ReportFrontPageSettings = new ReportFrontPageSettings { DefaultSettings = UserConfiguration.Instance.ReportFrontPage };
            ReportFrontPageSettings.Changed += () => OnPropertyChanged(nameof(ReportFrontPageSettings));
            // Default simulation steps. A loaded file replaces them only when it has a
            // SimulationSteps attribute.
            SimulationSteps = new ObservableCollectionEx<int> { 4, 25, 100, 1000 };
            // Any edit to the steps marks the project dirty, but only after initialization.
            SimulationSteps.CollectionChanged += (sender, args) => IsProjectDirty = true;
            myAutoSaveTimer.Tick += AutoSaveTimerOnTick;
            SetTimerInterval();
            ProjectRegistry.Register(this);
        }

        public void Dispose()
        {
            // Stops the auto-save timer of the project held in CurrentProject; the CurrentProject
            // setter calls this before it replaces that project.
            currentProject.myAutoSaveTimer.Stop();
        }

        public XElement GetConfiguration()
        {
            // While a loaded file is cached, its stored XML is returned unchanged, and the current
            // model is not serialized.
            if (myLoadedProjectFile != null)
            {
                return myLoadedProjectFile.Configuration;
            }
            DateTime now = DateTime.Now;
            ITreeViewItem current = CurrentConfigurationItem;
            // Builds a new element: project attributes, then Users, LogGeneratorMessages,
            // Stations, and the library, description, front page and dynamic resource sections, in
            // that order.
            XElement project = GuiConfiguration;
            var users = new XElement("Users", new XAttribute("Count", Users.Count));
            // SequenceNumber is the 0-based list position, so three users get 0, 1 and 2. The
            // counter is reset before the log messages.
            var seqNo = 0;
            foreach (var user in Users.Select(userConfigurationViewModel => userConfigurationViewModel.GuiConfiguration))
            {
                user.Add(new XAttribute("SequenceNumber", seqNo));
                users.Add(user);
                seqNo++;
            }
            project.Add(users);
            seqNo = 0;
            var logMessages = new XElement("LogGeneratorMessages", new XAttribute("Count", LogMessages.Count));
            foreach (var logMessage in LogMessages.Select(logMessageViewModel => logMessageViewModel.GuiConfiguration))
            {
                logMessage.Add(new XAttribute("SequenceNumber", seqNo));
                logMessages.Add(logMessage);
                seqNo++;
            }
            project.Add(logMessages);
            var stations = new XElement("Stations");
            foreach (var station in Stations)
            {
                stations.Add(station.GuiConfiguration);
            }
            project.Add(stations);
            project.Add(ProjectLibraries.GuiConfiguration);
            project.Add(ProjectDescription.GuiConfiguration);
            project.Add(ReportFrontPageSettings.Configuration);
            project.Add(DynamicResources.Configuration);
            // Assigns again the selection captured before the children were serialized; the setter
            // ignores it when it is unchanged or null.
            CurrentConfigurationItem = current;
            Logger.Info("Creating XML File last {0} milliseconds", (DateTime.Now - now).TotalMilliseconds);
            return project;
        }

        public ProjectFile GetProjectFile(string filename)
        {
            // Reuses the loaded file and its stored token, or builds a file from new XML and
            // copies the current verification token into it. In both cases the given filename is
            // set on the returned object.
            ProjectFile file = myLoadedProjectFile;
            if (file == null)
            {
                file = ProjectFile.FromConfiguration(GetConfiguration());
                file.VerifiedToken.CopyFrom(myVerifiedToken);
            }
            file.Filename = filename;
            return file;
        }

        public void AcceptVerifiedToken(VerifiedToken token)
        {
            // The token is copied rather than kept. IsVerified then takes over its state and
            // dirties the project when that state changes.
            myVerifiedToken.CopyFrom(token);
            IsVerified = myVerifiedToken.IsVerified;
        }

        public bool CanRemoveItem(ITreeViewItem item)
        {
            // Stations are never removable. Factories decide for themselves, and any other item is
            // decided by the current station, or false when no station is set.
            if (item is Station)
            {
                return false;
            }
            var factory = item as IItemFactory;
            return factory != null ? factory.CanRemoveFactory() : CurrentStation != null && CurrentStation.CanRemoveItem(item);
        }

        public void RemoveItem(ITreeViewItem item)
        {
            // Marks the project dirty first, which drops the cached file, and then dispatches the
            // removal.
            IsProjectDirty = true;
            var library = item as IItemFactoryLibrary;
            var factory = item as IItemFactory;
            // Libraries are tested before factories, so an item that is both is removed as a
            // library. Anything else is passed to the current station.
            if (library != null)
            {
                ProjectLibraries.RemoveLibrary(library);
            }
            else if (factory != null)
            {
                factory.RemoveFactory(true);
            }
            else
            {
                CurrentStation.RemoveItem(item);
            }
        }

        public void ResetVerifiedToken()
        {
            // Does nothing before initialization or when the project is not verified. Otherwise
            // IsVerified follows the reset token, which also dirties the project.
            if (IsInitialized && IsVerified)
            {
                myVerifiedToken.Reset();
                IsVerified = myVerifiedToken.IsVerified;
            }
        }

        /// <exception cref="IOException" accessor="set"><para>An I/O error occurs.</para></exception>
        public void SaveProject(string filename)
        {
            try
            {
                // The wait cursor is set and cleared through BeginInvoke, so both changes are
                // queued on the UI dispatcher. The finally block queues the reset even when Save
                // throws.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => Mouse.OverrideCursor = Cursors.Wait));
                // The auto-save settings are applied again on every save, auto-saves included.
                SetTimerInterval();
                GetProjectFile(filename).Save(filename, true);
            }
            finally
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => Mouse.OverrideCursor = null));
            }
        }

        public void SetProjectDirty(bool isDirty, bool clearLoadedProjectFile)
        {
            // Marking dirty always sets the report dirty, even before initialization. The cached
            // file is dropped only when clearLoadedProjectFile is true.
            if (isDirty)
            {
                IsReportDirty = true;
            }
            if (isDirty && clearLoadedProjectFile)
            {
                myLoadedProjectFile = null;
            }
            // The project flag changes only after initialization and only when its value differs.
            // Setting false clears the flag but does not bring back a dropped cached file.
            if (!IsInitialized || isDirty.Equals(myIsProjectDirtyFlag))
            {
                return;
            }
            myIsProjectDirtyFlag = isDirty;
            OnPropertyChangedNotDirty(nameof(IsProjectDirty));
            // Asks WPF to query command CanExecute again, so commands that depend on the dirty
            // state update.
            CommandManager.InvalidateRequerySuggested();
        }

        public void SetTimerInterval()
        {
            // AutoSaveInterval is taken as whole minutes: TimeSpan(0, 5, 0) gives a 5-minute
            // interval.
            myAutoSaveTimer.Interval = new TimeSpan(0, UserConfiguration.Instance.AutoSaveInterval, 0);
            if (UserConfiguration.Instance.IsAutosaveEnabled)
            {
                myAutoSaveTimer.Start();
            }
            else
            {
                myAutoSaveTimer.Stop();
            }
        }

        public void UpgradeProject()
        {
            var message = Locator.GetService<IStatusMessageDistributor>();
            // The two paths exclude each other. Outdated libraries are upgraded only after the
            // user confirms; otherwise invalid target data triggers a recompile and a CRC
            // comparison.
            if (ProjectLibraries.IsOutDated)
            {
                // When no dialog factory is registered, result is null and nothing is upgraded.
                MessageBoxResult? result = Locator.GetService<IDialogFactory>()?.ShowMsgBox(Resource.ConfigurationUpgradeProjectText, Resource.ConfigurationUpgradeProjectHeader, MessageBoxButton.YesNo, MessageBoxImage.Hand);
                if (result == MessageBoxResult.Yes)
                {
                    int messageId = message.DistributeAsyncMessage(Resource.ConfigurationUpgradeProjectHeader, true);
                    ProjectLibraries.Upgrade();
                    Compile();
                    message.OnAsyncMessageCompleted(messageId);
                    return;
                }
            }
            else if (!ProjectChecker.Valid)
            {
                Logger.Warn("Target Data was invalid");
                // The CRC of the first station is read before compiling so a change can be
                // detected. For example, equal old and new values with a valid check only log a
                // message.
                uint oldCrc = Stations[0].Crc;
                int messageId = message.DistributeAsyncMessage(Resource.ConfigurationUpgradeProjectHeader, true);
                Compile();
                ProjectChecker.Check(CurrentStation);
                message.OnAsyncMessageCompleted(messageId);
                // The CRC is updated after the compile and the check, so the second reading
                // reflects the recompiled data.
                Stations[0].UpdateTargetCrc();
                uint newCrc = Stations[0].Crc;
                // A CRC difference or a failed check resets verification, dirties the project and
                // drops the cached file. The integrity message is then followed by either the
                // fixed or the failed message, depending on the second check.
                if (oldCrc != newCrc || !ProjectChecker.Valid)
                {
                    ResetVerifiedToken();
                    SetProjectDirty(true, true);
                    Locator.GetService<IDialogFactory>()?.ShowMsgBox(Resource.ConfigurationTargetDataIntegrityText, Resource.ConfigurationTargetDataIntegrityHeader, MessageBoxButton.OK, MessageBoxImage.Hand);
                    if (ProjectChecker.Valid)
                    {
                        Locator.GetService<IDialogFactory>()?.ShowMsgBox(Resource.ConfigurationTargetProjectFixed, Resource.ConfigurationTargetDataIntegrityHeader, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                    else
                    {
                        Locator.GetService<IDialogFactory>()?.ShowMsgBox(Resource.ConfigurationTargetProjectFailed, Resource.ConfigurationTargetDataIntegrityHeader, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
                else
                {
                    Logger.Info("Crc of projects were identical");
                }
            }
        }

        public void Compile()
        {
            // Calls OnCompilerChanged(false) on the compiler of every station; UpgradeProject uses
            // this as its compile step.
            foreach (Station station in Stations)
            {
                station.Compiler.OnCompilerChanged(false);
            }
        }

        private void AddStation(Station station)
        {
            // Stations is mirrored into Children, so the station also appears in the tree.
            Stations.Add(station);
            // The new station becomes the current tree item and the current station, so after
            // several calls the last one added is current.
            CurrentConfigurationItem = station;
            CurrentStation = station;
        }

        private void AutoSaveTimerOnTick(object sender, EventArgs eventArgs)
        {
            // A project that still has the new-file name is never auto-saved.
            if (FileName == FileConstants.NewFileName)
            {
                return;
            }
            // The work is queued on the UI dispatcher, so the dirty and editability checks run
            // when the queued action executes, not at tick time.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(
                    () =>
                    {
                        if (IsProjectDirty && Station.IsHardwareEditable())
                        {
                            // The backup goes to a name derived from FileName, not to the project
                            // file itself.
                            string backupFileName = FileConstants.GetBackupFileName(FileName);
                            try
                            {
                                Logger.Info("Trying Autosave of project {0}.", backupFileName);
                                SaveProject(backupFileName);
                            }
                            catch (Exception)
                            {
                                Logger.Error("Failed to write file to {0}", backupFileName);
                            }
                        }
                    }));
        }
    }
}
