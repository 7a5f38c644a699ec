/*
 * Keeps a two-way map between element identifier strings and the types they stand for, so a reader
 * can turn an element name into a type and a writer can turn a type back into its name. The
 * constructor fills both dictionaries in one pass through the private AddElement overloads. After
 * that, the two indexers only read, so the set of pairs is fixed once an instance exists. A type
 * can be reached from one primary identifier and, optionally, one deprecated identifier, but it
 * maps back only to its primary identifier. Any repeated identifier or repeated type makes
 * construction throw.
 */
namespace MeldaRo.ProjectConfiguration
{
    /// <summary>
    /// A class which maps xml elements to corresponding types and vice versa
    /// </summary>
    class ElementIdentifiers
    {
        /// <summary>
        /// Type-to-identifier direction, read by the Type indexer. It gets exactly one entry per
        /// type passed to AddElement, and that entry is always the primary identifier, so looking
        /// up a type never yields a deprecated string. Keys compare by Type equality, so a class
        /// derived from a registered type is not found under its base type's entry.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<System.Type, string> myElementRepository = new System.Collections.Generic.Dictionary<System.Type, string>();
        /// <summary>
        /// Identifier-to-type direction, read by the string indexer. It holds every primary
        /// identifier plus every deprecated one, so it has more entries than myElementRepository
        /// whenever the three-argument overload is used. String keys use the default comparer,
        /// which is ordinal and case-sensitive: "project" does not find the "Project" entry.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, System.Type> myTypeRepository = new System.Collections.Generic.Dictionary<string, System.Type>();

        /// <summary>
        /// Initializes this instance and adds all known pairs of elements and types.
        /// </summary>
        internal ElementIdentifiers()
        {
            // Registration order does not affect lookups; it only decides which Add call fails
            // first when a duplicate is introduced. Dictionary.Add throws ArgumentException on an
            // existing key, so the constructor aborts and no instance is created. Any new
            // identifier, deprecated strings included, must differ from every other string in this
            // list, and each type may appear in only one call.
            AddElement(typeof(MeldaRo.ProjectConfiguration.Project), "Project", "ElravelDesigner.ProjectConfiguration.Project");
            AddElement(typeof(MeldaRo.ProjectConfiguration.Station), "Station", "ElravelDesigner.ProjectConfiguration.HardwareConfiguration.HardwareViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.UserConfigurationViewModel), "User", "ElravelDesigner.ProjectConfiguration.UserConfigurationViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogMessageViewModel), "LogMessage", "ElravelDesigner.ProjectConfiguration.LogMessageViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.ProjectDescriptionViewModel), "ProjectDescription", "ElravelDesigner.ProjectConfiguration.ProjectDescriptionViewModel");
            // Two types with the simple name Note are registered: this nested one and
            // LogicConfiguration.Note further down. Because identifiers are dictionary keys, they
            // get distinct strings, "ProjectDescriptionNote" and "Note". The deprecated string
            // uses '+' between the outer and nested type, the separator Type.FullName uses for
            // nested types.
            AddElement(typeof(MeldaRo.ProjectConfiguration.ProjectDescriptionViewModel.Note), "ProjectDescriptionNote", "ElravelDesigner.ProjectConfiguration.ProjectDescriptionViewModel+Note");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.CustomFunctionBlockLibrary),"CustomFunctionBlockLibrary",    "ElravelDesigner.ProjectConfiguration.LogicConfiguration.CustomFunctionBlockLibrary");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.CustomFunctionBlockFactory), "CustomFunctionBlockFactory", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.CustomFunctionBlockFactory");
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurableIos.ConfigurableConfigurationItemLibrary), "ConfigurableConfigurationItemLibrary", "ElravelDesigner.ProjectConfiguration.IoConfiguration.ConfigurableIos.ConfigurableConfigurationItemLibrary");
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurableIos.ConfigurableConfigurationItemIo), "ConfigurableConfigurationItemIo", "ElravelDesigner.ProjectConfiguration.IoConfiguration.ConfigurableIos.ConfigurableConfigurationItemIo");
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurableIos.ConfigurableConfigurationItemInputHardware), "ConfigurableConfigurationItemInputHardware", "ElravelDesigner.ProjectConfiguration.IoConfiguration.ConfigurableIos.ConfigurableConfigurationItemInputHardware");
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurableIos.ConfigurableConfigurationItemOutputHardware), "ConfigurableConfigurationItemOutputHardware", "ElravelDesigner.ProjectConfiguration.IoConfiguration.ConfigurableIos.ConfigurableConfigurationItemOutputHardware");
            // The CPU entries show that a deprecated identifier can be any unique string, not only
            // a dotted type name. Trace for CPU-COP2-ENI-B below: this["CPU-COP2-1"] and
            // this["CPU-COP2-ENI-B"] both yield typeof(CpuCOP2ENI_B_VM), while
            // this[typeof(CpuCOP2ENI_B_VM)] yields "CPU-COP2-ENI-B".
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs.CpuCOP1ViewModel), "CPU-COP1", "ElravelDesigner.ProjectConfiguration.HardwareConfiguration.CpuBaseViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs.CpuCOP2ENI_A_VM), "CPU-COP2", "ElravelDesigner.ProjectConfiguration.HardwareConfiguration.CpuViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs.CpuCOP2ENI_B_VM), "CPU-COP2-ENI-B", "CPU-COP2-1");
            // Two-argument overload: only "CPU-COP2-ENI-D" resolves to this type, and any other
            // spelling throws KeyNotFoundException in the string indexer.
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs.CpuCOP2ENI_D_VM), "CPU-COP2-ENI-D");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs.CpuCOP2ENViewModel), "CPU-COP2-EN");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.IoModuleSdioV2ViewModel), "ModuleSDIO", "ElravelDesigner.ProjectConfiguration.HardwareConfiguration.IoModuleSdioV2ViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.IoModuleSdiV2ViewModel), "ModueSDI", "ElravelDesigner.ProjectConfiguration.HardwareConfiguration.IoModuleSdiV2ViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.IoModuleDioV1ViewModel), "ModuleDIO");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.GatewayCanOpenViewModel), "GatewayCanOpen", "ElravelDesigner.ProjectConfiguration.HardwareConfiguration.GatewayCanOpenViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.GatewayProfibusViewModel), "GatewayProfibus", "ElravelDesigner.ProjectConfiguration.HardwareConfiguration.GatewayProfibusViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.GatewayModbusViewModel), "GatewayModbus", "ElravelDesigner.ProjectConfiguration.HardwareConfiguration.GatewayModbusViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.GatewayEtherCatViewModel), "GatewayEtherCat");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.GatewayEthernetIpViewModel), "GatewayEthernetIp");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.GatewayProfinetViewModel), "GatewayProfinet");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.DummyModuleViewModel), "DummyModule");
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurationItemIoContainer), "IoContainer", "ElravelDesigner.ProjectConfiguration.IoConfiguration.ConfigurationItemIoContainer");
            // Identifiers may contain '.' and '-', both legal inside XML names. The map treats the
            // whole string as one opaque key with no prefix matching, so "FixedInput.IO-Module"
            // and "FixedInput" (registered later for HardwareItemFixed) are unrelated entries.
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurationItemIoHardware), "FixedInput.IO-Module", "ElravelDesigner.ProjectConfiguration.IoConfiguration.ConfigurationItemIoHardware");
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurationItemCpuHardware), "FixedInput.CPU-Module", "ElravelDesigner.ProjectConfiguration.IoConfiguration.ConfigurationItemCpuHardware");
            // Here the deprecated string is the mapped type's own namespace-qualified name, so the
            // type can also be looked up by that full name. The same holds for the CFB and Gateway
            // entries below and for the entries in LogicConfiguration.Ports.
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurationItemGatewayHardware), "FixedInput.Gateway-Module", "MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurationItemGatewayHardware");
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurationItemInputSingleHardware), "SingleInput", "ElravelDesigner.ProjectConfiguration.IoConfiguration.ConfigurationItemInputSingleHardware");
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurationItemInputDualHardware), "DualInput", "ElravelDesigner.ProjectConfiguration.IoConfiguration.ConfigurationItemInputDualHardware");
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurationItemInputMotionHardware), "MotionInput");
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurationItemOutputSingleHardware), "SingleOutput", "ElravelDesigner.ProjectConfiguration.IoConfiguration.ConfigurationItemOutputSingleHardware");
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurationItemOutputDualHardware), "DualOutput", "ElravelDesigner.ProjectConfiguration.IoConfiguration.ConfigurationItemOutputDualHardware");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.JumpLabelSinkFactory), "JumpLabelSinkFactory", "ElravelDesigner.ProjectConfiguration.IoConfiguration.JumpLabelSinkFactory");
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.CpuMarkerSinkFactory), "CpuMarkerSinkFactory", "ElravelDesigner.ProjectConfiguration.IoConfiguration.CpuMarkerSinkFactory");
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurationItemOutputGroup), "CFB.Output", "MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurationItemOutputGroup");
            AddElement(typeof(MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurationItemInputGroup), "CFB.Input", "MeldaRo.ProjectConfiguration.IoConfiguration.ConfigurationItemInputGroup");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.HardwareDataByteFactory), "Gateway.HardwareDataByte", "MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.HardwareDataByteFactory");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.GatewayInputDataBlocksViewModel), "Gateway.InputDataBlocks", "MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.GatewayInputDataBlocksViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.GatewayOutputDataBlocksViewModel), "Gateway.OutputDataBlocks", "MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.GatewayOutputDataBlocksViewModel");
            // DataBlock is nested inside GatewayDataBlocksViewModel, and its deprecated string
            // with '+' has the form Type.FullName gives for this nested type. Both that string and
            // "Gateway.DataBlock" resolve to it.
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.GatewayDataBlocksViewModel.DataBlock), "Gateway.DataBlock", "MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.GatewayDataBlocksViewModel+DataBlock");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.GatewayDataBit), "Gateway.DataBit", "MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.GatewayDataBit");
            AddElement(typeof(MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.GatewayDataByte), "Gateway.DataByte", "MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.GatewayDataByte");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.LogicPage), "LogicPage", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.LogicPage");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.GroupLogicPage), "GroupLogicPage", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.GroupLogicPage");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.CustomLogicPage), "CustomLogicPage", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.CustomLogicPage");
            // These two types are written under the short names "Sensor" and "Actor", which share
            // nothing with their type names; the namespace-qualified deprecated strings still read
            // back to the same types.
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.HardwareItemInputLogic), "Sensor", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.HardwareItemInputLogic");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.HardwareItemOutputLogic), "Actor", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.HardwareItemOutputLogic");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.GatewayInputBit), "GatewayInputBit", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.GatewayInputBit");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.GatewayOutputBit), "GatewayOutputBit", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.GatewayOutputBit");
            // "GUI-Connection" and "Connection" are separate exact keys for two different types,
            // so reading one never yields the other's type.
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.PortSubConnection), "GUI-Connection", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.PortSubConnection");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.PortConnection), "Connection", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.PortConnection");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.GroupInputLogic), "GroupInput", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.GroupInputLogic");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.GroupOutputLogic), "GroupOutput", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.GroupOutputLogic");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.JumpLabelSource), "JumpLabelSource", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.JumpLabelSource");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.CpuMarkerSource), "CpuMarkerSource", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.CpuMarkerSource");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.JumpLabelSink), "JumpLabelSink", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.JumpLabelSink");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.CpuMarkerSink), "CpuMarkerSink", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.CpuMarkerSink");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.Note), "Note", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.Note");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.Ports.OutputPortHardware), "OutputPortHardware", "MeldaRo.ProjectConfiguration.LogicConfiguration.Ports.OutputPortHardware");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.Ports.InputPortHardware), "InputPortHardware", "MeldaRo.ProjectConfiguration.LogicConfiguration.Ports.InputPortHardware");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.Ports.InputPort), "InputPort", "MeldaRo.ProjectConfiguration.LogicConfiguration.Ports.InputPort");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.Ports.OutputPort), "OutputPort", "MeldaRo.ProjectConfiguration.LogicConfiguration.Ports.OutputPort");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.HardwareItemFixed), "FixedInput", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.HardwareItemFixed");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.CustomFunctionBlock), "CustomFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.CustomFunctionBlock");
            // Each function block entry pairs a "...FunctionBlock" element name with a
            // namespace-qualified deprecated string. The element name is what the Type indexer
            // returns, so changing one of these strings changes that result. The old string then
            // stops resolving unless it is kept as the deprecated argument.
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.NotViewModel), "NotFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.NotViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.AndViewModel), "AndFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.AndViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.OrViewModel), "OrFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.OrViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.XorViewModel), "XorFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.XorViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.ToggleFlipFlopViewModel), "T-FlipFlopFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.ToggleFlipFlopViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.RsFlipFlopViewModel), "Rs-FlipFlopFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.RsFlipFlopViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.JkFlipFlopViewModel), "Jk-FlipFlopFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.JkFlipFlopViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.CycleViewModel), "ClockGeneratorFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.CycleViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.CounterUpViewModel), "CounterUpFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.CounterUpViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.CounterDownViewModel), "CounterDownFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.CounterDownViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.CounterUpDownViewModel), "CounterUpDownFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.CounterUpDownViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.EdgeDetectViewModel), "EdgeDetectFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.EdgeDetectViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.FastShutOffViewModel), "FastShutOffFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.FastShutOffViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.FastShutOffBypassViewModel), "FastShutOffBypassFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.FastShutOffBypassViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.BinCodeViewModel), "BinCodeFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.BinCodeViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.BinDecodeViewModel), "BinDecodeFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.BinDecodeViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.LogGeneratorViewModel), "LogGeneratorFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.LogGeneratorViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.RemanentMemoryViewModel), "RemanentMemoryFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.RemanentMemoryViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.ResetViewModel), "ResetFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.ResetViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.RestartViewModel), "RestartFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.RestartViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.OffDelayViewModel), "OffDelayFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.OffDelayViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.AdjustableOffDelayViewModel), "AdjustableOffDelayFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.AdjustableOffDelayViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.OnDelayViewModel), "OnDelayFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.OnDelayViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.AdjustableOnDelayViewModel), "AdjustableOnDelayFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.AdjustableOnDelayViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.ContactMonitorViewModel), "ContactMonitorFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.ContactMonitorViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.ValveMonitorViewModel), "ValveMonitorFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.ValveMonitorViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.SelectorViewModel), "SelectorFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.SelectorViewModel");
            // The element name need not echo the type name: OverrunViewModel maps to
            // "RampDownFunctionBlock", and DualChannelCViewModel below maps to
            // "TwoHandTypeIiiCFunctionBlock". Renaming such a class leaves the identifier string
            // here, and so what the Type indexer returns, unchanged.
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.OverrunViewModel), "RampDownFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.OverrunViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.DualChannelEmergencyStopViewModel), "EmergencyStopFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.DualChannelEmergencyStopViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.DualChannelMagneticSwitchViewModel), "MagneticSwitchFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.DualChannelMagneticSwitchViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.DualChannelLightCurtainViewModel), "LightCurtainFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.DualChannelLightCurtainViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.SwitchViewModel), "SwitchFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.SwitchViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.DualChannelTwoHandTypeIiiAViewModel), "TwoHandTypeIiiAFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.DualChannelTwoHandTypeIiiAViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.DualChannelCViewModel), "TwoHandTypeIiiCFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.DualChannelCViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.MultipleTwoHandViewModel), "MultipleTwoHandFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.MultipleTwoHandViewModel");
            // The Muting types live in a Muting sub-namespace that their deprecated strings do not
            // contain, so these strings resolve only exactly as written here and not as the types'
            // current full names.
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Muting.MutingSequentialViewModel), "MutingSequentialFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.MutingSequentialViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Muting.MutingParallelViewModel), "MutingParallelFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.MutingParallelViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Muting.MutingCrossUnidirectionalViewModel), "MutingCrossUnidirectionalFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.MutingCrossUnidirectionalViewModel");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Muting.MutingCrossBidirectionalViewModel), "MutingCrossBidirectionalFunctionBlock", "ElravelDesigner.ProjectConfiguration.LogicConfiguration.FunctionBlocks.MutingCrossBidirectionalViewModel");
            // The Press entries use the two-argument overload, so each type has exactly one
            // accepted string and no alternative spelling resolves to it.
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Press.ContactMonitorEccentricPressViewModel), "ContactMonitorEccentricPressFunctionBlock");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Press.ContactMonitorUniversalPressViewModel), "ContactMonitorUniversalPressFunctionBlock");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Press.PressSetupViewModel), "PressSetupFunctionBlock");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Press.PressAutomaticViewModel), "PressAutomaticFunctionBlock");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Press.PressSingleStrokeViewModel), "PressSingleStrokeFunctionBlock");
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Press.CycleControlViewModel), "CycleControlFunctionBlock");
            // The deprecated string here is a key separate from the primary one, so both resolve
            // to StandStill_SNS4074ViewModel. The Type indexer returns only "StandStill_SNS4074".
            AddElement(typeof(MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks.Motion.StandStill_SNS4074ViewModel), "StandStill_SNS4074", "StandStill_SNS4047");
        }

        /// <summary>
        /// Resolves an element identifier, primary or deprecated, to its type by an exact,
        /// case-sensitive lookup. An unregistered string throws KeyNotFoundException and a null
        /// string throws ArgumentNullException, so an unknown element name surfaces as an exception
        /// rather than a null type.
        /// </summary>
        public System.Type this[string identifier]
        {
            get { return myTypeRepository[identifier]; }
        }

        /// <summary>
        /// Resolves a type to its primary identifier only; for example, this[typeof(Project)]
        /// returns "Project". Only exact types registered in the constructor are found, and a
        /// derived or unregistered type throws KeyNotFoundException. Because both indexers take
        /// reference types, an untyped null argument is ambiguous and does not compile, while a
        /// null Type variable throws ArgumentNullException.
        /// </summary>
        public string this[System.Type type]
        {
            get { return myElementRepository[type]; }
        }

        /// <summary>
        /// Registers a type under one identifier, adding the pair in both directions so the two
        /// dictionaries stay inverse to each other. If the identifier already exists, the first Add
        /// throws before the type is recorded. If only the type is a duplicate, the identifier
        /// entry is already in myTypeRepository when the second Add throws, but the constructor
        /// fails in either case.
        /// </summary>
        private void AddElement(System.Type type, string identifier)
        {
            myTypeRepository.Add(identifier, type);
            myElementRepository.Add(type, identifier);
        }

        /// <summary>
        /// Like the two-argument overload, but it also maps deprecatedIdentifier to the type in the
        /// string-to-type direction only, so the string indexer accepts both names while the Type
        /// indexer returns just the primary one. The identifier and the deprecated string must
        /// differ from each other and from every other registered string, because passing the same
        /// string twice throws on the second Add.
        /// </summary>
        private void AddElement(System.Type type, string identifier, string deprecatedIdentifier)
        {
            myTypeRepository.Add(identifier, type);
            myTypeRepository.Add(deprecatedIdentifier, type);
            myElementRepository.Add(type, identifier);
        }
    }
}
