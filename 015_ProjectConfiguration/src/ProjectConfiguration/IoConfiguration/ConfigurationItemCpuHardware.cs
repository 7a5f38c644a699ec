using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Hardware;

namespace MeldaRo.ProjectConfiguration.IoConfiguration
{
    /// <summary>
    ///   This class is used to map to Special in- and output
    ///   of my onwn PCB
    /// </summary>
    public class ConfigurationItemCpuHardware : ConfigurationItemFixedInputHardware
    {
        #region Constructors
        public ConfigurationItemCpuHardware(CpuTypes type)
        {
            ElementType = type.ToString();
            CpuType = type;
            IoPin = new IoPin(IoTypes.InputCommon, 0, (uint)type);
            ModulePosition = -(int)type;
        }
        #endregion

        #region Properties

        /// <summary>
        ///   Type of cpu port
        /// </summary>
        public CpuTypes CpuType
        {
            get;
            private set;
        }
        #endregion
    }
}
