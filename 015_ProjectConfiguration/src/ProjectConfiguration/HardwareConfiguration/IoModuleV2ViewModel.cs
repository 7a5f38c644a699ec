using MeldaRo.Global.Contracts;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    /// <summary>
    /// Base of the safe IO modules of the second version (SDIO, SDI): eight safe inputs, their test outputs and the
    /// outputs of the module, configured in an <see cref="IoModuleV2Config"/>.
    /// </summary>
    public abstract class IoModuleV2ViewModel : IoModuleViewModel<IoModuleV2Config>
    {
        private readonly uint myPhysicalTestOutputs;

        protected IoModuleV2ViewModel(ModuleTypes moduleType, int numOutputs, uint physicalTestOutputs)
            : base(8, numOutputs, 2u)
        {
            myPhysicalTestOutputs = physicalTestOutputs;

            TargetConfig.Data1.TypeCode.ModuleType = moduleType;
            TargetConfig.Data1.TypeCode.DiagnosticId = ModuleTypeCode.ModuleGroups.IoModule;
            TargetConfig.Data1.TypeCode.InputCount = 8;
            TargetConfig.Data1.TypeCode.OutputCount = (byte)numOutputs;
        }

        protected override uint TargetConfigurationPhysicalTestOutputs => myPhysicalTestOutputs;

        protected override TerminalTypes TargetTerminaltype
        {
            get { return TargetConfig.Data1.TypeCode.Connectivity; }
            set { TargetConfig.Data1.TypeCode.Connectivity = value; }
        }

        protected override void ModifyHardwareIfNeeded(ICreatedRepositoryItem target)
        {
            ShowTestSettings(target);
        }

        protected override void CalculateTargetConfigurationTestOutput(uint index, TestOutputConfiguration testOutputConfiguration)
        {
            SetTestOutputConfiguration(index, testOutputConfiguration, ref TargetConfig.Data1.TestGap[index], ref TargetConfig.Data1.TestPeriod[index]);
        }

        protected override void GetTargetConfigurationInput(uint uIndex, IIoInputHardware ioHardware, IIoDualInputHardware dualHardware, bool isSecondOfDual)
        {
            CalculateTargetConfigurationIo.V2.CalculateInput(TargetConfig.Data1, uIndex, ioHardware, dualHardware);
        }

        protected override void GetTargetConfigurationOutput(uint uIndex, IIoOutputHardware ioHardware, IIoDualOutputHardware dualHardware, bool isSecondOfDual)
        {
            CalculateTargetConfigurationIo.V2.CalculateOutput(TargetConfig.Data1, uIndex, ioHardware);
            CalculateTargetConfigurationIo.V2.CalculateOutput(TargetConfig.Data2, uIndex, ioHardware);
        }

        protected override void SetTargetConfigurationInput(uint uIndex, IIoInputHardware ioHardware, IIoDualInputHardware dualHardware, bool isSecondOfDual)
        {
            CalculateTargetConfigurationIo.V2.GetInput(TargetConfig.Data1, uIndex, ioHardware, dualHardware);
        }

        protected override void SetTargetConfigurationOutput(uint uIndex, IIoOutputHardware ioHardware, IIoDualOutputHardware dualHardware, bool isSecondOfDual)
        {
            CalculateTargetConfigurationIo.V2.GetOutput(TargetConfig.Data1, uIndex, ioHardware);
        }
    }
}
