using MeldaRo.Global.Contracts;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    /// <summary>
    /// The safe input module SDI, version 2: inputs I1-I8 and test outputs X1-X8 on two test output channels.
    /// </summary>
    [ConfigurationTag("IoV2"), UserControlView("MeldaRo.Gui.UserControls.Hardware.SdiUserControl, Gui")]
    public sealed class IoModuleSdiV2ViewModel : IoModuleV2ViewModel
    {
        public IoModuleSdiV2ViewModel()
            : base(ModuleTypes.Xtdi, 0, 8u)
        {
            ElementType = "IoModuleSdi";
        }
    }
}
