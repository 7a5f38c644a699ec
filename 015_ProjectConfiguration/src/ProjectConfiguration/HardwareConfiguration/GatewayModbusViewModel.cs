/*
 * View model for a Modbus TCP gateway module. It labels its input and output data blocks with
 * Modbus register numbers and adds a settings view built on the same target configuration.
 */
using System.Collections.Generic;
using System.Globalization;
using MeldaRo.Global.Contracts;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.Settings;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    [ConfigurationTag("GatewayModbus")]
    public sealed class GatewayModbusViewModel : GatewayViewModel<GatewayModBusConfig>
    {
        #region Constructors
        public GatewayModbusViewModel()
            : base(ModuleTypes.GatewayModbusTcp, ModuleTypeCode.ModuleGroups.ModbusTcp, 1)
        {
                TreeIcon = "HardwareModbusIP";
                ElementType = "GatewayModbus";
                HelpResourceName = "GatewayModbusTcp";

                var modbusSettings = new SettingsModbus(TargetConfig);
                // Each label is computed from modbusSettings when requested, so it follows later
                // address changes; e.g. first receive register 1000, block 2, entry 3 gives 1000 +
                // 2*10 + 3 = "1023", formatted in the invariant culture.
                InputDataBlocks.Init(5, 10, Resource.ConfigurationInputDataSet,(blockId,byteId)=>(modbusSettings.ReceiveConfig.Registers[0].Address + blockId*10 + byteId).ToString(CultureInfo.InvariantCulture));
                OutputDataBlocks.Init(5, 10, Resource.ConfigurationOutputDataSet, (blockId, byteId) => (modbusSettings.SendConfig.Registers[0].Address + blockId * 10 + byteId).ToString(CultureInfo.InvariantCulture));
                Settings = modbusSettings;

            GatewayViews.Add(Settings);
        }
        #endregion

        #region Methods
        protected override List<string> GetMeldaRoTypeCodes()
        {
            return new List<string> { "SP-EN-MOD", "FX0-GMOD00000" };
        }

        protected override bool IsCpuGateway { get { return true; } }
        #endregion
    }
}
