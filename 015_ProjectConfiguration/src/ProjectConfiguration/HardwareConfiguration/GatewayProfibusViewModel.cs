using System.Collections.Generic;
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    /// <summary>
    /// The PROFIBUS DP gateway module: a slave at its device address whose data blocks the master reads and writes.
    /// </summary>
    [ConfigurationTag("GatewayProfiBus"), UserControlView("MeldaRo.Gui.UserControls.Hardware.GatewayUserControl, Gui")]
    public sealed class GatewayProfibusViewModel : GatewayViewModel<GatewayProfiBusConfig>
    {
        #region Constructors
        public GatewayProfibusViewModel()
            : base(ModuleTypes.GatewayProfibusDp, ModuleTypeCode.ModuleGroups.ProfibusDp, 1)
        {
            TreeIcon = "HardwareProfibus";
            ElementType = "GatewayProfibus";

            InputDataBlocks.Init(5, 10, Resource.ConfigurationInputDataBlock);
            OutputDataBlocks.Init(5, 10, Resource.ConfigurationOutputDataBlock);

            DeviceAddress = GatewayDeviceConfig.ProfibusMinimumDeviceAddress;
        }
        #endregion

        #region Properties
        [DisplayCategory(DisplayCategoryAttribute.Categories.Gateway), DisplayType(DisplayTypes.Integer, GatewayDeviceConfig.ProfibusMinimumDeviceAddress, GatewayDeviceConfig.ProfibusMaximumDeviceAddress, 1), UsedImplicitly]
        public ushort DeviceAddress
        {
            get
            {
                return TargetConfig.Data2.DeviceAddress;
            }
            set
            {
                if (value >= GatewayDeviceConfig.ProfibusMinimumDeviceAddress && value <= GatewayDeviceConfig.ProfibusMaximumDeviceAddress)
                {
                    AddToUndoManager("DeviceAddress", DeviceAddress, value, () =>
                    {
                        TargetConfig.Data2.DeviceAddress = value;
                        OnPropertyAndProjectCrcChanged("DeviceAddress");
                    });
                }
            }
        }
        #endregion

        #region Methods
        protected override List<string> GetMeldaRoTypeCodes()
        {
            return new List<string> { "SP-PROFIBUS-DP", "FX0-GPRO00000" };
        }

        protected override bool IsCpuGateway { get { return false; } }
        #endregion
    }
}
