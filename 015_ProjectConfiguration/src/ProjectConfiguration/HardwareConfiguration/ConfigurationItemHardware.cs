namespace MeldaRo.ProjectConfiguration.HardwareConfiguration {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Xml.Linq;
    using Global.Contracts.GUI.Extensions;
    using Gui.Interfaces;
    using Gui.Interfaces.DragDrop;
    using Interfaces;
    using Interfaces.Configuration;
    using IoConfiguration;
    using NLog;
    using ObjectRepository;
    using ObjectRepository.Interfaces;
    using Resources;
    using Target;
    using Target.Hardware;
    using Target.Sdo;
    using Tools;
    using Tools.Safe;
    /// <summary>
    ///   base class for all hardware configuration items
    /// </summary>
    public abstract class ConfigurationItemHardware<T> : ConfigurationItemTargetBase<T>, IHardwareModule where T : HardwareModuleBase, new() {
        /// <summary>
        ///   Hardware Module Id that indicates that the Id is not set.
        /// </summary>
        public const int HardwareModuleIdNotSet = -1;

        private const int InputsTreeViewIndex = 0;
        private const int OutputsTreeViewIndex = 0;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        ///   the module type code
        /// </summary>
        internal ModuleTypeCode myHardwareTypeCode;
        private readonly FixedConfigurationItem myFixedInputs;

        /// <summary>
        ///   Tree item that holds all logic items of the inputs of all hardware devices.
        /// </summary>
        private readonly FixedConfigurationItem myLogicItemInputs;

        private readonly FixedConfigurationItem myLogicItemOutputs;
        private IRepositoryItem myFactory;
        private string myHardwarePart;
        private string myHardwareVersion;
        private bool myIsDragged;
        private string myModuleTypeText;
        private string myModuleVersionCode;
        private string mySerialNumber;
        private bool myHasVersionData;
        public abstract Interfaces.Terminals TerminalType { get; set; }

        /// <summary>
        ///   updates the LED status of the module
        /// </summary>
        /// <param name="ledMonitor">The LED monitor data of the station.</param>
        public abstract void UpdateLedStatus(LedMonitorStation ledMonitor);

        protected ConfigurationItemHardware() {
            TypeCode = HardwareModuleIdNotSet;
            VendorId = 1;
            Version = ModuleVersionCodeExtensions.ModuleVersion.Without;

            Station = Project.CurrentProject.CurrentStation;

            BaseType = BaseType.Module;
            IsExpanded = UserConfiguration.Instance.ExpandModuleViewAfterPlacement;


            myLogicItemInputs = new FixedConfigurationItem(this) {
                TreeIndex = InputsTreeViewIndex
            };
            myLogicItemOutputs = new FixedConfigurationItem(this) {
                TreeIndex = OutputsTreeViewIndex
            };

            myFixedInputs = new FixedConfigurationItem("LogicMarkerInColored", Resource.ConfigurationStatusInputs, true);
            myLogicItemInputs.Children.Add(myFixedInputs);

            HardwareModuleId = HardwareModuleIdNotSet;
            StatusPorts = new List<StatusPortViewModel>();
            OpenHardwareStatus = new RelayCommand(o => { Locator.GetService<IDialogFactory>()?.ShowHardwareStatus(this); });
            Project.CurrentProject.AddPropertyChangedHandler(nameof(Project.IsConnected), () => OnPropertyChangedNotDirty(nameof(CanOpenStatus)));
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.ButtonWithStringParameter, Order = 6, CommandName = "Open", CommandPath = nameof(OpenHardwareStatus), HitTestBinding = nameof(CanOpenStatus), EnabledBinding = nameof(CanOpenStatus), ResourceName = "HardwareState", VisibleBinding = nameof(HasVersionData))]
        public bool CanOpenStatus => Project.CurrentProject.IsConnected;

        /// <summary>
        ///   serialization of the factory - links to the original factory parameter if necessary
        /// </summary>
        [SerializationType]
        public IRepositoryItem Factory {
            get { return myFactory; }
            set {
                myFactory = value;
                myFactory?.SetRepositoryProperties(this);
            }
        }

        /// <summary>
        ///   returns a list of all fixed inputs
        /// </summary>
        public IList<ConfigurationItemFixedInputHardware> FixedInputs => myFixedInputs.Children.Cast<ConfigurationItemFixedInputHardware>().ToList();

        /// <summary>
        ///   gets or sets the GUI configuration
        /// </summary>
        public override XElement GuiConfiguration {
            get {
                var retval = base.GuiConfiguration;
                var fixedIO = new XElement("FixedInputs");
                foreach (IConfigurationItem io in myFixedInputs.Children) {
                    fixedIO.Add(io.GuiConfiguration);
                }

                retval.Add(fixedIO);
                return retval;
            }
            set {
                base.GuiConfiguration = value;
                var fixedIO = value.Element("FixedInputs");
                if (fixedIO != null) {
                    foreach (var element in fixedIO.Elements()) {
                        try {
                            var elementType = element.Element("Properties").Attribute("ElementType").Value;
                            ((IConfigurationItem) myFixedInputs.Children.FirstOrDefault(a => ((IConfigurationItem) a).ElementType == elementType)).GuiConfiguration = element;
                        } catch (Exception) {
                            Logger.Error("Could not deserialize fixed input: {0}", element);
                        }
                    }
                }

                HardwareRepairExtension.RepairFactory(this);
            }
        }

        /// <summary>
        ///   gets or sets the hardware module id
        /// </summary>
        [SerializationType]
        public virtual int HardwareModuleId {
            get { return TargetConfig.ModuleAddress; }
            set {
                if (value == TargetConfig.ModuleAddress) {
                    return;
                }

                TargetConfig.ModuleAddress = value;
                TreeIndex = value;
                UpdateName();
                OnPropertyAndProjectCrcChanged(nameof(HardwareModuleId));
            }
        }

        /// <summary>
        /// gets or sets the name of the hardware part
        /// </summary>
        /// <value>The name of the hardware part.</value>
        public string HardwarePart {
            get {
                if (string.IsNullOrEmpty(myHardwarePart)) {
                    return Header;
                }
                return myHardwarePart;
            }
            protected set {
                if (value == myHardwarePart) {
                    return;
                }

                myHardwarePart = value;
                OnPropertyChangedNotDirty(nameof(HardwarePart));
            }
        }

        /// <summary>
        ///   gets or sets the hardware version
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.TextReadOnly, Order = 14, VisibleBinding = nameof(HasVersionData))]
        public string HardwareVersion {
            get { return myHardwareVersion; }
            set {
                if (value == myHardwareVersion) {
                    return;
                }

                myHardwareVersion = value;
                OnPropertyChangedNotDirty(nameof(HardwareVersion));
            }
        }

        /// <summary>
        /// returns if the module has version data
        /// </summary>
        [UsedImplicitly]
        public bool HasVersionData {
            get { return myHasVersionData; }
            private set {
                if (value == myHasVersionData) {
                    return;
                }

                myHasVersionData = value;
                OnPropertyChangedNotDirty(nameof(HasVersionData));
                OnPropertyChangedNotDirty(nameof(CanOpenStatus));
            }
        }

        /// <summary>
        ///   indicador whether this item is dragged
        /// </summary>
        /// <value><c>true</c> if this instance is dragged; otherwise, <c>false</c>.</value>
        public bool IsDragged {
            get { return myIsDragged; }
            set {
                if (value.Equals(myIsDragged)) {
                    return;
                }

                myIsDragged = value;
                OnPropertyChangedNotDirty(nameof(IsDragged));
            }
        }

        /// <summary>
        /// If the item should considered as expandable by the UI
        /// </summary>
        public virtual bool IsExpandable => true;
        private bool myIsExpanded = true;
        public bool IsExpanded {
            get { return myIsExpanded;}
            set {
                myIsExpanded = value;
                OnPropertyChangedNotDirty(nameof(IsExpanded));
            }
        }

        /// <summary>
        ///   Logicitem input status text
        /// </summary>
        public MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.StatusDataBit ModuleInputState { get; protected set; }

        /// <summary>
        ///   Logicitem output status text
        /// </summary>
        public MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.StatusDataBit ModuleOutputState { get; protected set; }

        /// <summary>
        /// Hardware module type text for property section.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.TextReadOnly, Order = 11, VisibleBinding = nameof(HasVersionData))]
        public string ModuleTypeText {
            get { return myModuleTypeText; }
            protected set {
                if (value == myModuleTypeText) {
                    return;
                }

                myModuleTypeText = value;
                OnPropertyChangedNotDirty(nameof(ModuleTypeText));
            }
        }

        /// <summary>
        /// Module version code for property section.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.TextReadOnly, Order = 13, VisibleBinding = nameof(HasVersionData))]
        public string ModuleVersionCode {
            get { return myModuleVersionCode; }
            set {
                if (value == myModuleVersionCode) {
                    return;
                }

                myModuleVersionCode = value;
                OnPropertyChangedNotDirty(nameof(ModuleVersionCode));
            }
        }

        /// <summary>
        ///   Command that is executed when the user wants to show the hardware status.
        /// </summary>
        [UsedImplicitly]
        public RelayCommand OpenHardwareStatus { get; private set; }

        /// <summary>
        /// serial number of the hardware for property section.
        /// </summary>
        [DisplayCategory(DisplayCategoryAttribute.Categories.Hardware)]
        [DisplayType(DisplayTypes.TextReadOnly, Order = 10, VisibleBinding = nameof(HasVersionData))]
        public string SerialNumber {
            get { return mySerialNumber; }
            set {
                if (value == mySerialNumber) {
                    return;
                }

                mySerialNumber = value;
                OnPropertyChangedNotDirty(nameof(SerialNumber));
            }
        }

        /// <summary>
        ///   returns the station
        /// </summary>
        public override Station Station { get; }

        public List<StatusPortViewModel> StatusPorts { get; }

        /// <summary>
        ///   returns the type code
        /// </summary>
        /// <value>The type of the module.</value>
        public virtual int TypeCode { get; protected set; }

        /// <summary>
        ///   returns the vendor id
        /// </summary>
        public virtual int VendorId { get; protected set; }

        /// <summary>
        ///   returns the version
        /// </summary>
        public ModuleVersionCodeExtensions.ModuleVersion Version { get; protected set; }

        /// <summary>
        /// returns the version code
        /// </summary>
        protected virtual string VersionCode {
            get { return Version.ToString(); }
            set { Version = ModuleVersionCodeExtensions.GetFromString(Version, value); }
        }

        /// <summary>
        ///   adds item to tree view
        /// </summary>
        public virtual void AddHardwareModule() {
            if (myLogicItemInputs.Children.Any()) {
                Station.AddInputs(myLogicItemInputs);
            }

            if (myLogicItemOutputs.Children.Any()) {
                Station.AddOutputs(myLogicItemOutputs);
            }

            ProjectRegistry.Register(this, ViewType.Hardware);
        }

        /// <summary>
        /// if the item is dropped indicate this to the gui
        /// </summary>
        /// <param name="dragInfo">The drag info.</param>
        public void Dropped(IDragInfo dragInfo) {
            IsDragged = false;
        }

        public override bool IsCpuIdSupported(int id) {
            return ((ITreeViewItem) Factory).IsCpuIdSupported(id);
        }

        /// <summary>
        /// determines whether this instance is safe.
        /// </summary>
        /// <returns><c>true</c> if this instance is safe; otherwise, <c>false</c>.</returns>
        public virtual bool IsSafe() {
            return true;
        }

        /// <summary>
        ///   removes the hardware from tree view.
        /// </summary>
        public virtual void RemoveHardwareModule() {
            Station.RemoveInputs(myLogicItemInputs);
            Station.RemoveOutputs(myLogicItemOutputs);
            var container = new List<ITreeViewItem>();
            container.AddRange(myLogicItemInputs.Children);
            container.AddRange(myLogicItemOutputs.Children);

            var logicItem = container.OfType<ILogicItemFactory>().ToList();
            logicItem.AddRange(container.SelectMany(c => c.Children.OfType<ILogicItemFactory>()));
            foreach (var item in logicItem) {
                item.RemoveConfigurationItemOnAllLogicPages();
            }

            ProjectRegistry.Remove(this, ViewType.Hardware);
        }

        /// <summary>
        ///   informs the drag info that an item will be dragged
        /// </summary>
        /// <param name="dragInfo">The drag info.</param>
        public void StartDrag(IDragInfo dragInfo) {
            if (Station.IsHardwareEditable()) {
                dragInfo.Data = new ProjectDragData(this);
                IsDragged = true;
                dragInfo.Effects = DragDropEffects.Copy | DragDropEffects.Move;
            }
        }

        public override void UpdateName() {
            base.UpdateName();
            foreach (var item in myLogicItemInputs.Children.Union(myLogicItemOutputs.Children).Cast<IConfigurationItem>()) {
                item.UpdateName();
            }
        }

        /// <summary>
        ///   updates the version of the hardware module.
        /// </summary>
        /// <param name="moduleTypeCode">The module type code.</param>
        /// <param name="serialNumber">Serial number</param>
        /// <param name="moduleVersionCode">The module version code.</param>
        /// <param name="hardwareVersionAndSoftwareCrc">Device software checksum (yy, ww)</param>
        public virtual void UpdateVersion(ModuleTypeCode moduleTypeCode, SerialNumber serialNumber, ModuleVersionCode moduleVersionCode, HardwareVersionAndSoftwareCrc hardwareVersionAndSoftwareCrc) {
            if (!moduleTypeCode.IsNoModule) {
                myHardwareTypeCode = moduleTypeCode;
                ModuleTypeText = Locator.GetService<IRepository>().GetTypeName(moduleTypeCode.ModuleType, moduleTypeCode.Connectivity, 0);
                ModuleVersionCode = $"{moduleVersionCode.ModuleMajorVersion}.{moduleVersionCode.ModuleMinorVersion:D2}.{moduleVersionCode.ModuleBuild}";
                SerialNumber = $"{serialNumber.Year:D2}{serialNumber.Week:D2} {serialNumber.Build:D4}";
                HardwareVersion = $"{hardwareVersionAndSoftwareCrc.HardwareMajorVersion}.{hardwareVersionAndSoftwareCrc.HardwareMinorVersion:D2}";
                HasVersionData = true;
            }
        }


        internal override string GetName() {
            if (!string.IsNullOrEmpty(TagName)) {
                return TagName;
            }

            return GetSystemName();
        }

        internal override string GetSystemName() {
            return $"{HardwarePart}[{HardwareModuleId}]";
        }

        /// <summary>
        ///   Adds a fixed input to the fixed input.
        /// </summary>
        /// <param name="fixedInput">The fixed input.</param>
        protected void AddFixedInput(ConfigurationItemFixedInputHardware fixedInput) {
            myFixedInputs.Children.Add(fixedInput);
        }

        /// <summary>
        ///   Adds the logic item to the list of inputs.
        /// </summary>
        /// <param name="input">The input.</param>
        protected void AddLogicItemInput(IConfigurationItem input) {
            if (!myLogicItemInputs.Children.Any()) {
                Station.AddInputs(myLogicItemInputs);
            }

            myLogicItemInputs.Children.Add(input);
            input.UpdateName();
        }

        /// <summary>
        ///   Adds the logic item to the list of outputs.
        /// </summary>
        /// <param name="output">The output.</param>
        protected void AddLogicItemOutput(IConfigurationItem output) {
            if (!myLogicItemOutputs.Children.Any()) {
                Station.AddOutputs(myLogicItemOutputs);
            }

            myLogicItemOutputs.Children.Add(output);
            output.UpdateName();
        }

        /// <summary>
        ///   Removes a fixed input.
        /// </summary>
        /// <param name="fixedInput">The fixed input.</param>
        protected void RemoveFixedInput(ConfigurationItemFixedInputHardware fixedInput) {
            myFixedInputs.Children.Remove(fixedInput);
        }

        /// <summary>
        ///   Removes the <see cref="LogicItemBase" />.
        /// </summary>
        /// <param name="input">The input.</param>
        protected void RemoveLogicItemInput(IConfigurationItem input) {
            myLogicItemInputs.Children.Remove(input);
            if (!myLogicItemInputs.Children.Any()) {
                Station.RemoveInputs(myLogicItemInputs);
            }
        }

        /// <summary>
        ///   Removes the <see cref="ILogicItem" />.
        /// </summary>
        /// <param name="output">The output.</param>
        protected void RemoveLogicItemOutput(IConfigurationItem output) {
            myLogicItemOutputs.Children.Remove(output);
            if (!myLogicItemOutputs.Children.Any()) {
                Station.RemoveOutputs(myLogicItemOutputs);
            }
        }
    }
}
