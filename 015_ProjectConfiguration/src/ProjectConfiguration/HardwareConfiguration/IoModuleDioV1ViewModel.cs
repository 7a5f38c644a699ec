using MeldaRo.Global.Contracts;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    /// <summary>
    /// The non safe IO module DIO, version 1: inputs I1-I4, outputs Y1-Y4 and configurable IOs IY5-IY8, without
    /// test outputs or test pulses.
    /// </summary>
    [ConfigurationTag("DioV1"), UserControlView("MeldaRo.Gui.UserControls.Hardware.DioUserControl, Gui")]
    public sealed class IoModuleDioV1ViewModel : IoModuleViewModel<IoModuleUnsafeConfig>, IIoModuleDio
    {
        public IoModuleDioV1ViewModel()
            : base(4, 4, 4, 0u)
        {
            ElementType = "IoModuleDio";
            Version = ModuleVersionCodeExtensions.ModuleVersion.A;

            TargetConfig.Data1.TypeCode.ModuleType = ModuleTypes.DIO;
            TargetConfig.Data1.TypeCode.DiagnosticId = ModuleTypeCode.ModuleGroups.DIoModule;
            TargetConfig.Data1.TypeCode.InputCount = 8;
            TargetConfig.Data1.TypeCode.OutputCount = 8;
        }

        protected override uint TargetConfigurationPhysicalTestOutputs => 0u;

        protected override TerminalTypes TargetTerminaltype
        {
            get { return TargetConfig.Data1.TypeCode.Connectivity; }
            set { TargetConfig.Data1.TypeCode.Connectivity = value; }
        }

        /// <summary>An empty configurable IO (IY5-IY8) becomes an input or an output of its own.</summary>
        protected override void ChangeContainerType(IIoHardwareContainer container, IoContainerTypes type)
        {
            if (IsContainerTypeChangeable(container))
            {
                container.IoType = type;
            }
        }

        protected override bool IsContainerTypeChangeable(IIoHardwareContainer container)
        {
            return container.IsConfigurable && container.IsEmpty && ConfigurationItemConfigurableIos.Contains(container);
        }

        protected override void ModifyHardwareIfNeeded(ICreatedRepositoryItem target)
        {
            CalculateTargetConfigurationIo.Unsafe.GetOutput(target as IIoOutputHardware);
        }

        protected override void GetTargetConfigurationInput(uint uIndex, IIoInputHardware ioHardware, IIoDualInputHardware dualHardware, bool isSecondOfDual)
        {
            CalculateTargetConfigurationIo.Unsafe.CalculateInput(TargetConfig.Data1, uIndex, ioHardware);
        }

        protected override void GetTargetConfigurationOutput(uint uIndex, IIoOutputHardware ioHardware, IIoDualOutputHardware dualHardware, bool isSecondOfDual)
        {
            CalculateTargetConfigurationIo.Unsafe.CalculateOutput(TargetConfig.Data1, uIndex, ioHardware);
        }

        protected override void SetTargetConfigurationInput(uint uIndex, IIoInputHardware ioHardware, IIoDualInputHardware dualHardware, bool isSecondOfDual)
        {
            CalculateTargetConfigurationIo.Unsafe.GetInput(TargetConfig.Data1, uIndex, ioHardware);
        }

        protected override void SetTargetConfigurationOutput(uint uIndex, IIoOutputHardware ioHardware, IIoDualOutputHardware dualHardware, bool isSecondOfDual)
        {
            CalculateTargetConfigurationIo.Unsafe.GetOutput(ioHardware);
        }
    }
}
