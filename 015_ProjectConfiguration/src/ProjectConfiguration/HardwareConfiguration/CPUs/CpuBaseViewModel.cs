using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using NLog;
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Interfaces;
using MeldaRo.NativeMethods;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.LedViewModels;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.ProjectConfiguration.Target.Shared;
using FunctionBlocks = MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs
{
    internal sealed class MoveItemEventArgs : EventArgs
    {
        public AddItemEventArgs AddItemEventArgs { get; set; }
        public int TargetModuleIndex { get; set; }

        public IHardwareModuleWithIos ConfigurationItemHardwareModule
        {
            get
            {
                return Project.CurrentProject.CurrentStation.Modules.FirstOrDefault(a => a.HardwareModuleId == TargetModuleIndex) as IHardwareModuleWithIos;
            }
        }
        public List<int> Indexes { get; set; }
    }
    internal sealed class AddItemEventArgs : EventArgs
    {
        public int ModuleIndex { get; set; }
        public List<int> Indexes { get; set; }
    }

    /// <summary>
    /// BaseViewmodel for the first generation of CPUs and CPU-Simulator
    /// </summary>
    [ConfigurationTag("CpuV2")]
    [UserControlView("MeldaRo.Gui.UserControls.Hardware.CpuUserControl, Gui")]
    public abstract class CpuBaseViewModel : CpuIoModuleTargetViewModel<CpuModuleV2Config>, ICpuModule
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private const int CpuMarkerTreeViewIndex = 12;
        private const int JumpLabelTreeViewIndex = 11;
        private const int LogicPagesTreeViewIndex = 10;

        #region bool

        private bool myIsHardwareMatching;
        private bool myIsVerified;

        #endregion

        #region string

        private bool myMemoryCardIsWriteProtected;
        private string myMemoryCardSerialNumber;
        private OperatingStates myOperatingState;
        private string mySoftwareVersionCommunication;
        private string myConstructionLevel;

        #endregion

        public override int VendorId
        {
            get { return (int) TargetConfig.DataInput.TypeCode.Vendor; }
            protected set { TargetConfig.DataInput.TypeCode.Vendor = (ModuleTypeCode.VendorIds) value; }
        }

        /// <summary>
        /// ModuleType
        /// </summary>
        public override int TypeCode
        {
            get { return (int) TargetConfig.DataInput.TypeCode.ModuleType; }
            protected set { TargetConfig.DataInput.TypeCode.ModuleType = (ModuleTypes) value; }
        }
        protected CpuBaseViewModel(int numberofInputs, int numberOfOutputs, int numberOfConfigurable)
            : base(numberofInputs, numberOfOutputs, numberOfConfigurable, 4u)
        {
            BaseType = BaseType.Cpu;

            LedManager = new CpuLedManager();

            // the fixed input used by the Cpus are added here
            AddFixedInput(new ConfigurationItemCpuHardware(CpuTypes.Logical0) { ConfigurationItemHardwareModule = this });
            AddFixedInput(new ConfigurationItemCpuHardware(CpuTypes.Logical1) { ConfigurationItemHardwareModule = this });
            AddFixedInput(new ConfigurationItemCpuHardware(CpuTypes.FirstCycle) { ConfigurationItemHardwareModule = this });
            AddFixedInput(new ConfigurationItemCpuHardware(CpuTypes.VerfiyState) { ConfigurationItemHardwareModule = this });
            AddFixedInput(new ConfigurationItemCpuHardware(CpuTypes.ForceActive) { ConfigurationItemHardwareModule = this });
            
            // in addition to the fixed input/outputs each module must have defined the number of configurables
            // hence (from ConfigurationItemConfigurableHardware) they could prove to be input OR output
            // These numbers are used for calculating the number physical inputs and outputs
            RegisterLogicTreeItem(new FixedConfigurationItem("LogicPageColored", Resource.ConfigurationLogicPages, false) { TreeIndex = LogicPagesTreeViewIndex }, Station.LogicPages);
            RegisterLogicTreeItem(new FixedConfigurationItem("LogicLabelColored", Resource.ConfigurationJumpLabel, false) { TreeIndex = JumpLabelTreeViewIndex }, Station.JumpLabelSinkFactories);
            RegisterLogicTreeItem(new FixedConfigurationItem("LogicFlagColored", Resource.ConfigurationCpuMarker, false) { TreeIndex = CpuMarkerTreeViewIndex }, Station.CpuMarkerSinkFactories);

            // ModuleConfiguration and ModuleIdentification
            // also used by the starter control

            // create a array of bytes containing all needed information about a given module
            // mostly static data like module type, topology and capabilities
            // see SC00110 for details
            TargetConfig.DataInput.TypeCode.InputCount = (byte)(numberofInputs + numberOfConfigurable);
            TargetConfig.DataInput.TypeCode.OutputCount = (byte)(numberOfOutputs + numberOfConfigurable);
            TargetConfig.DataInput.VersionCode.ModuleMajorVersion = 1;
        }

        #region configuration shared

        public uint CrcVersion { get; protected set; }
        public FastShutOffBase[] FastShutoff => TargetConfig.FastShutoff;
        public byte ModuleMajorVersion
        {
            get { return TargetConfig.DataInput.VersionCode.ModuleMajorVersion; }
        }
        public virtual bool HasNetwork => false;
        #endregion

        #region gui bindable properties
        public bool IsHardwareMatching
        {
            get { return myIsHardwareMatching; }
            set
            {
                if (myIsHardwareMatching == value)
                    return;
                myIsHardwareMatching = value;
                OnPropertyChangedNotDirty("IsHardwareMatching");
            }
        }

        public bool IsTestOutput2Used => IsTestOutputUsed(2u);

        public bool IsTestOutput3Used => IsTestOutputUsed(3u);

        [DisplayCategory(DisplayCategoryAttribute.Categories.HardwareConfiguration)]
        [DisplayType(DisplayTypes.Boolean, 19, Editable = false, VisibleBinding = "HasVersionData")]
        public bool IsVerified
        {
            get { return myIsVerified; }
            set
            {
                if (Equals(value, myIsVerified))
                    return;

                myIsVerified = value;
                OnPropertyChangedNotDirty("IsVerified");
            }
        }

        [UsedImplicitly]
        public CpuLedManager LedManager { get; private set; }

        public LogicEngine LogicEngine { get; private set; }

        protected override string VersionCode
        {
            get { return base.VersionCode; }
            set
            {
                base.VersionCode = value;

                // Logic Engine suffix [V1..n]
                string logicEngineSuffux = "V1.1";

                // Module Major Version is used in the initialization message in the communication
                // and in the bus header of PDO messages
                TargetConfig.DataInput.VersionCode.ModuleMajorVersion = (byte)Version;

                // Logic Engine suffix is derived from the Revision of this Hardware Module 
                // V1 (A,B) are shipped with logic engine V1
                // V2 (C,D) are shipped with logic engine V2
                switch (value)
                {
                    case "A":
                        logicEngineSuffux = "V1";
                        break;
                    case "B":
                        break;
                    case "C":
                        break;
                    case "D":
                        break;
                    default:
                        logicEngineSuffux = value;
                        break;
                }

                LogicEngine = new LogicEngine(logicEngineSuffux);
                Logger.Info("CPU {0} loaded Logic Engine {1}", Header, logicEngineSuffux);
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.HardwareConfiguration)]
        [DisplayType(DisplayTypes.Boolean, 17, Editable = false, VisibleBinding = "HasVersionData")]
        public bool MemoryCardIsWriteProtected
        {
            get { return myMemoryCardIsWriteProtected; }
            set
            {
                if (value == myMemoryCardIsWriteProtected)
                    return;

                myMemoryCardIsWriteProtected = value;
                OnPropertyChangedNotDirty("MemoryCardIsWriteProtected");
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.HardwareConfiguration)]
        [DisplayType(DisplayTypes.String, 17, VisibleBinding = "HasVersionData")]

        public string MemoryCardSerialNumber
        {
            get { return myMemoryCardSerialNumber; }
            set
            {
                if (value == myMemoryCardSerialNumber)
                    return;

                myMemoryCardSerialNumber = value;
                OnPropertyChangedNotDirty("MemoryCardSerialNumber");
            }
        }
        public OperatingStates OperatingState
        {
            get { return myOperatingState; }
            set
            {
                if (value == myOperatingState)
                    return;

                myOperatingState = value;
                OnPropertyChangedNotDirty("OperatingState");
            }
        }
        public uint PdoBypassOffset => 8u;

        [DisplayCategory(DisplayCategoryAttribute.Categories.HardwareConfiguration)]
        [DisplayType(DisplayTypes.String, 15, VisibleBinding = "HasVersionData")]
        public string SoftwareVersionCommunication
        {
            get { return mySoftwareVersionCommunication; }
            set
            {
                if (value == mySoftwareVersionCommunication)
                    return;

                mySoftwareVersionCommunication = value;
                OnPropertyChangedNotDirty("SoftwareVersionCommunication");
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.HardwareConfiguration)]
        [DisplayType(DisplayTypes.String, 12, VisibleBinding = "HasVersionData")]
        public string ConstructionLevel
        {
            get { return myConstructionLevel; }
            set
            {
                myConstructionLevel = value;
                OnPropertyChangedNotDirty("ConstructionLevel");
            }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.ModuleConfigurationSpecific)]
        [DisplayType(DisplayTypes.String, 102)]
        public string TestOutput2
        {
            get { return GetTestOutputConfigDescription(2u, false); }
        }

        [UsedImplicitly]
        public string TestOutput2Tooltip
        {
            get { return GetTestOutputConfigDescription(2u, true); }
        }

        [DisplayCategory(DisplayCategoryAttribute.Categories.ModuleConfigurationSpecific)]
        [DisplayType(DisplayTypes.String, 103)]
        public string TestOutput3
        {
            get { return GetTestOutputConfigDescription(3u, false); }
        }

        [UsedImplicitly]
        public string TestOutput3Tooltip
        {
            get { return GetTestOutputConfigDescription(3u, true); }
        }

        #endregion

        public bool IsCPU => true;

        /// <summary>
        /// ModifyHardwareIfNeeded does the module specific modification for a configuration item
        /// this is used for setting defaults from the hardware like a default debounce value
        /// </summary>
        /// <param name="target">the configuration item</param>
        protected override void ModifyHardwareIfNeeded(ICreatedRepositoryItem target)
        {
            ShowTestSettings(target);
        }

        protected override uint TargetConfigurationPhysicalTestOutputs => 4u;

        protected override TerminalTypes TargetTerminaltype
        {
            get { return TargetConfig.DataInput.TypeCode.Connectivity; }
            set { TargetConfig.DataInput.TypeCode.Connectivity = value;  }
        }

        
        public virtual void ReplaceGateway(CpuCop2ViewModelBase.GatewayMode mode, IGateway gateway)
        {
        // does nothing in CPU I
        }

        /// <summary>
        /// Transfers the fixed input from parameter to this CPU
        /// In addition the base type of the fixed input is changed to the new one 
        /// <remarks>culture insensitive string compare for finding the same items; see DT-022830-00005-0005-DP12-MR01-TI05-PR01-AB01-SA01</remarks>
        /// </summary>
        /// <param name="input">the fixed input</param>
        /// <returns>true if the transfer was succesfull or false</returns>
        public bool TransferFixedInputFrom(ConfigurationItemFixedInputHardware input)
        {
            // 22830: solved issue by using the ordinal method for string compare
            var existing = FixedInputs.FirstOrDefault(i => i.IoPin.CompareTo(input.IoPin) == 0);
            var result = existing != null;
            if (existing != null)
            {
                (input.ConfigurationItemHardwareModule as CpuBaseViewModel).RemoveFixedInput(input);
                RemoveFixedInput(existing);
                AddFixedInput(input);
                input.ConfigurationItemHardwareModule = this;
            }
            return result;
        }

        /// <summary>
        /// updates the display color led
        /// </summary>
        /// <param name="ledMonitorModule">status</param>
        public override void UpdateLedStatus(LedMonitorStation ledMonitorModule)
        {
            LedManager.Supply.GreenMode = ledMonitorModule.CpuModuleSupplyGreenStates;
            LedManager.Supply.RedMode = ledMonitorModule.CpuModuleSupplyRedStates;
            LedManager.Status.GreenMode = ledMonitorModule.CpuModuleStatusGreenStates;
            LedManager.Status.RedMode = ledMonitorModule.CpuModuleStatusRedStates;
            LedManager.Verify.CurrentMode = ledMonitorModule.CpuModuleVerifyYellowStates;
            LedManager.Network.GreenMode = ledMonitorModule.CpuModuleNetworkGreenStates;
            LedManager.Network.RedMode = ledMonitorModule.CpuModuleNetworkRedStates;

            // the leds (32) CPU II are aligned as follows (IO):
            // ( 0..15) are the inputs (I0..I15) given in ledMonitorModule.CpuModuleInputStates
            // (16..19) are the outputs (O0..O3) given in ledMonitorModule.CpuModuleOutputStates
            // (20..23) are the configurable outputs/inputs given in either array depending on configuration
            // (23..31) are dummy ios and always off

            // note IoStates is more bit field extended by the pin bit position
            for (int i = 0; i < 16; i++)
                LedManager.IoLeds[i].CurrentMode = ledMonitorModule.CpuModuleInputStates[i];

            for (int i = 0; i < 4; i++)
                LedManager.IoLeds[i + 16].CurrentMode = ledMonitorModule.CpuModuleOutputStates[i];

            for (int i = 0; i < 4; i++)
            {
                var ledNr = i + 16 + 4; // after the 4 outputs on top column
                var configIndex = i; // configurables ios on start
                if (ConfigurationItemConfigurableIos.Count > i &&
                    ConfigurationItemConfigurableIos[configIndex].IoType == IoContainerTypes.Input)
                    LedManager.IoLeds[ledNr].CurrentMode = ledMonitorModule.CpuModuleInputStates[i + 16];
                else  // no CfgIo defined or Cfg Io type is output
                    LedManager.IoLeds[ledNr].CurrentMode = ledMonitorModule.CpuModuleOutputStates[i + 4];
            }
        }

        /// <summary>
        /// updates the version informations
        /// </summary>
        /// <param name="moduleVersionCodeExtended">the version infos</param>
        /// <param name="sdCardInfo">Infos about the SD Card</param>
        public virtual void UpdateVersionStation(ModuleVersionCodeExtended moduleVersionCodeExtended, SdCardInfo sdCardInfo)
        {
            if (myHardwareTypeCode != null)
            {
                if (moduleVersionCodeExtended.Options.SpecificOptions != 0)
                    ModuleTypeText =
                        Locator.GetService<IRepository>()
                            .GetTypeName(myHardwareTypeCode.ModuleType, myHardwareTypeCode.Connectivity,
                                moduleVersionCodeExtended.Options.SpecificOptions);
            }
            SoftwareVersionCommunication =
                $"{moduleVersionCodeExtended.NonSafetyController.VersionCode.ModuleMajorVersion}.{moduleVersionCodeExtended.NonSafetyController.VersionCode.ModuleMinorVersion:D2}.{moduleVersionCodeExtended.NonSafetyController.VersionCode.ModuleBuild:D1}";

            ConstructionLevel = moduleVersionCodeExtended.ConstructionLevel.ToString();

            MemoryCardSerialNumber = sdCardInfo.SerialNumber.ToString(CultureInfo.InvariantCulture);
            MemoryCardIsWriteProtected = sdCardInfo.IsWriteProtect;
        }

        /// <summary>
        /// Called on creation of an io in Hardware Configuration of project.
        /// </summary>
        /// <param name="item"></param>
        protected override void ModifyIOPinIfNeeded(ConfigurationItemBase item)
        {
            // in default an configuration input that is no motion input is an Mf input
            var iiHardware = item as ConfigurationItemInputHardware;
            if (iiHardware?.IoPin == null)
                return;
            var ioMotionInputHardware = item as IIoMotionInputHardware;
            if (ioMotionInputHardware != null)
            {
                iiHardware.IoPin.IoType = IoTypes.InputCpuFSI;
            }
            else iiHardware.IoPin.IoType = IoTypes.InputCpu;
        }

        #region icon

        public override XElement GuiConfiguration
        {
            get { return base.GuiConfiguration; }
            set
            {
                base.GuiConfiguration = value;

                // after loading of the configuration the last P in the icon has to be deleted
                TreeIcon = TreeIcon.TrimEnd('P');
            }
        }

        #endregion

        #region TargetConfiguration

        /// <summary>
        /// Fills the target configuration with the data of the input channel defined by the index
        /// </summary>
        /// <param name="uIndex">index of the input channel</param>
        /// <param name="ioHardware">configuration item of the input channel</param>
        /// <param name="dualHardware">configuration item of the (nullable) dual module</param>
        /// <param name="isSecondOfDual">determines whether the current target configuration input is the second one of first one</param>
        protected override void GetTargetConfigurationInput(uint uIndex, IIoInputHardware ioHardware,
            IIoDualInputHardware dualHardware, bool isSecondOfDual)
        {
            var input = TargetConfig.DataInput.Inputs[(int)uIndex];
            if (ioHardware == null)
                input.Reset();
            else
            {
                input.InputMode = ioHardware.TargetInputMode;
                input.IsEnabled = true;
                input.OffOnFilter = ioHardware.DebounceOffOn;
                input.OnOffFilter = ioHardware.DebounceOnOff;
                input.Testable = ioHardware.TestConfiguration.TestOutputMode;

                // The first 4 TargetConfig Inputs are always 16 bit inputs. We need only up to 6 TargetConfig inputs, only use these
                if (uIndex >= 12 && uIndex < 16)
                {
                    TargetConfig.DataInput.MotionInputChannels[uIndex - CpuMarkerTreeViewIndex].MotionInputMode = ioHardware.TargetMotionInputMode;
                }
            }
            // with 12 inputs there are 6 dual possible dual inputs each one at x.0
            // the channels are x.1, x.3 etc with the index x/2
            if (uIndex % 2 == 0)
            {
                var index = uIndex / 2;
                if (dualHardware == null)
                    TargetConfig.DataInput.InputDiscrepancyTime[index] = 0;
                else
                    TargetConfig.DataInput.InputDiscrepancyTime[index] = Convert.ToUInt16(dualHardware.SyncTime);
            }
        }


        /// <summary>
        /// Fills the target configuration with the data of the output channel defined by the index
        /// </summary>
        /// <param name="uIndex">index of the output channel</param>
        /// <param name="ioHardware">configuration item of the output channel</param>
        /// <param name="dualHardware">configuration item of the (nullable) dual module</param>
        /// <param name="isSecondOfDual">determines whether the current target configuration input is the second one of first one</param>
        protected override void GetTargetConfigurationOutput(uint uIndex, IIoOutputHardware ioHardware,
            IIoDualOutputHardware dualHardware, bool isSecondOfDual)
        {
            var output = TargetConfig.DataOutput.Outputs[(int)uIndex];
            var fastsd = TargetConfig.FastShutoff[(int)uIndex];

            if (ioHardware == null)
            {
                output.Reset();
                fastsd.Reset();
            }
            else
            {
                output.IsEnabled = true;
                output.Mode = ioHardware.OutputMode;
                output.TestPulseOutput = ioHardware.DisableTestPulses;
                if (ioHardware.PortZones == null)
                {
                    fastsd.Reset();
                    return;
                }
                // reset bits
                fastsd.Reset();
                foreach (var an in ioHardware.PortZones)
                {
                    IConfigurationItemInputPort port = an.Port;
                    if (!port.IsEnabled) continue;
                    fastsd.SetZoneType(port.IoPin.Index * 8 + port.IoPin.BitPosition, an.Zone);
                }
                fastsd.Zone1[31] = ioHardware.FastShutOffBypassEnable;
            }
        }

        protected override void CalculateTargetConfigurationTestOutput(uint index, TestOutputConfiguration testOutputConfiguration)
        {
            SetTestOutputConfiguration(index, testOutputConfiguration, ref TargetConfig.DataOutput.TestGap[index],
                ref TargetConfig.DataOutput.TestPeriod[index]);
        }

        /// <summary>
        /// Fills the IIoInputHardware configuration item with the data of the target configuration
        /// </summary>
        /// <param name="uIndex">index of the input channel</param>
        /// <param name="ioHardware">configuration item of the input channel</param>
        /// <param name="dualHardware">configuration item of the (nullable) dual module</param>
        /// <param name="isSecondOfDual">determines whether the current target configuration input is the second one of first one</param>
        protected override void SetTargetConfigurationInput(uint uIndex, IIoInputHardware ioHardware,
            IIoDualInputHardware dualHardware, bool isSecondOfDual)
        {
            if (ioHardware != null)
            {
                var input = TargetConfig.DataInput.Inputs[(int)uIndex];
                ioHardware.DebounceOffOn = input.OffOnFilter;
                ioHardware.DebounceOnOff = input.OnOffFilter;
                ioHardware.TestConfiguration.TestOutputMode = input.Testable;
                // with 12 inputs there are 6 dual possible dual inputs each one at x.0
                // the channels are x.1, x.3 etc with the index x/2
                if (uIndex % 2 == 0 && dualHardware != null)
                {
                    var index = uIndex / 2;
                    dualHardware.SyncTime = TargetConfig.DataInput.InputDiscrepancyTime[index];
                }
            }
        }

        /// <summary>
        /// Fills the IIoOutputHardware configuration item with the data of the target configuration
        /// </summary>
        /// <param name="uIndex">index of the output channel</param>
        /// <param name="ioHardware">configuration item of the output channel</param>
        /// <param name="dualHardware">configuration item of the (nullable) dual module</param>
        /// <param name="isSecondOfDual">determines whether the current target configuration input is the second one of first one</param>
        protected override void SetTargetConfigurationOutput(uint uIndex, IIoOutputHardware ioHardware,
            IIoDualOutputHardware dualHardware, bool isSecondOfDual)
        {
            var output = TargetConfig.DataOutput.Outputs[(int)uIndex];
            if (ioHardware != null)
                ioHardware.DisableTestPulses = output.TestPulseOutput;
        }

        /// <summary>
        /// Mapping the index of the targetConfiguration test output index from the given input index 
        /// </summary>
        /// <param name="inputIndex">index of the input</param>
        /// <param name="mode">used testable mode</param>
        /// <returns>corresponding index of the test output</returns>
        protected override uint InputIndexToTargetConfigTestOutputIndex(uint inputIndex, CpuInput.TestableModes mode)
        {
            var result = inputIndex % 2;
            // only on single 1001 (testable-mode == 2)
            // CPU_SWITCH_2: 1002 has also be configured as TestableSingle (THIS IS NOT POSSIBLE) (result) <-> testable_dual_pulse_off or CPU_SWITCH_3 (result + 2) <-> testable_dual_pulse_on (IS NOT USED)
            if (mode == CpuInput.TestableModes.TestOutputX3X4)
            {
                result += 2;
            }
            return result;
        }

        #endregion

        #region helper

        private void RegisterLogicTreeItem<T>(FixedConfigurationItem item, ICollectionChanged<T> collection) where T : ITreeViewItem
        {
            item.IsVisibleForViews[(int)ViewType.Logic] = false;
            item.IsVisibleForViews[(int)ViewType.Overview] = false;
            item.IsVisibleForViews[(int)ViewType.Diagnosis] = false;

            collection.OnUpdateCollection(obj =>
            {
                if (!Children.Contains(item))
                    Children.Add(item);
                item.Children.Add(obj);
            },
            obj =>
            {
                if (collection.Count == 0)
                    Children.Remove(item);
                item.Children.Remove(obj);
            }, true).Init();
        }

        #endregion
    }
}
