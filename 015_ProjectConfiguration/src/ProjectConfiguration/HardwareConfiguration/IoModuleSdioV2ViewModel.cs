using MeldaRo.Global.Contracts;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Shared;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    /// <summary>
    /// The safe IO module SDIO, version 2: inputs I1-I8, outputs Q1-Q4 (with fast shut-off), test outputs X1-X2.
    /// </summary>
    [ConfigurationTag("IoV2"), UserControlView("MeldaRo.Gui.UserControls.Hardware.SdioUserControl, Gui")]
    public sealed class IoModuleSdioV2ViewModel : IoModuleV2ViewModel, IIoModuleSdio
    {
        public IoModuleSdioV2ViewModel()
            : base(ModuleTypes.Xtio, 4, 2u)
        {
            ElementType = "IoModuleSdio";
        }

        public FastShutOffBase[] FastShutoff => TargetConfig.FastShutoff;

        /// <summary>
        /// Gets the bit offset of the fast shut-off bypass bits: they follow the four outputs in the module's output byte.
        /// </summary>
        public uint PdoBypassOffset => 4u;
    }
}
