/*
 * View model for an EtherNet/IP gateway attached to the CPU. The constructor sets its tree and
 * help names and initializes the input and output data blocks with byte labels. It also registers
 * an EtherNet/IP settings view built on TargetConfig.
 */
using System;
using System.Collections.Generic;
using MeldaRo.Global.Contracts;
using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration
{
    [Tools.Safe.Serialization.ConfigurationTagAttribute("GatewayEtherNetIP")]
    public sealed class GatewayEthernetIpViewModel : GatewayViewModel<Target.Gateway.GatewayEthernetIpConfig>
    {
        public GatewayEthernetIpViewModel()
            : base(
                ModuleTypes.GatewayEthernetIp,
                ModuleTypeCode.ModuleGroups.EthernetIp,
                1)
        {
            TreeIcon = "HardwareModbusIP";
            ElementType = "GatewayEthernetIP";
            HelpResourceName = "GatewayEthernetIp";
            // Labels a byte by word and half, ignoring block. For example, index 3 gives W1.HB and
            // index 4 gives W2.LB.
            Func<int, int, string> getText = (block, index) => $"W{index/2}.{(index%2==0 ? "LB" : "HB")}";
            InputDataBlocks.Init(5, 10, Resources.Resource.ConfigurationInputDataSet, getText);
            OutputDataBlocks.Init(5, 10, Resources.Resource.ConfigurationOutputDataSet, getText);
            Settings = new HardwareConfiguration.Gateways.Settings.SettingsEthernetIp(TargetConfig);
            GatewayViews.Add(Settings);
        }

        /// <summary>
        /// Type codes this gateway is matched against.
        /// </summary>
        protected override List<string> GetMeldaRoTypeCodes()
        {
            return new List<string> { "SP-EN-IP", "FX0-GENT00000" };
        }

        /// <summary>
        /// Always true, marking this gateway as one that belongs to the CPU.
        /// </summary>
        protected override bool IsCpuGateway
        {
            get { return true; }
        }
    }
}
