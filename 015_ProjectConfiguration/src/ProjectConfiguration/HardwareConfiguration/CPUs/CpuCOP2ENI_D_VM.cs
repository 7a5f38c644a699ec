using System;

using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs
{
    /// <summary>
    /// Represents the variant 2 of the CP-OS CPU "CPU-COP6ENI-D"
    /// </summary>
    public class CpuCOP2ENI_D_VM : CpuCop2ViewModelBase
    {
        /// <summary>
        /// The different modes which gateway of CPU-COP10 can have.
        /// </summary>
        public enum GatewayModeV4
        {
            /// <summary>
            /// Numbers are explicit because the Gateway property and ReplaceGateway map modes by
            /// value.
            /// </summary>
            [UsedImplicitly]
            Deactivated = 0,
            [UsedImplicitly]
            Modbus = 1,
            [UsedImplicitly]
            EtherNetIp = 2,
            [UsedImplicitly]
            Profinet = 3
        }

        /// <summary>
        /// Gets or sets the gateway mode.
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Standard, 0)]
        [DisplayType(DisplayTypes.Enum, 6, "", "", true, null, EnabledBinding = "IsGatewayConfigurationAllowed")]
        public GatewayModeV4 Gateway
        {
            // Casts by numeric value, so each GatewayModeV4 member must keep the same number as
            // the matching GatewayMode member.
            get { return (GatewayModeV4)GatewayProtected; }
            set { GatewayProtected = (GatewayMode)value; }
        }

        /// <summary>
        /// Replaces the current gateway-object.
        /// </summary>
        /// <param name="mode">Gateway mode</param>
        /// <param name="gateway">Gateway view model</param>
        public override void ReplaceGateway(GatewayMode mode, IGateway gateway)
        {
            // Only modes whose numeric value is defined in GatewayModeV4 reach the base class; any
            // other mode is silently ignored and the current gateway stays in place.
            if (Enum.IsDefined(typeof(GatewayModeV4), (GatewayModeV4)mode))
            {
                base.ReplaceGateway(mode, gateway);
            }
        }
    }
}
