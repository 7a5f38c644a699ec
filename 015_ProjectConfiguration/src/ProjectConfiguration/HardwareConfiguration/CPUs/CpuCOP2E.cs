using MeldaRo.Compiler;
using MeldaRo.Global.Contracts;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Undo;

// ReSharper disable PossibleInvalidOperationException

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs
{
    internal class CpuCOP1ViewModel : CpuBaseViewModel
    {
        public CpuCOP1ViewModel()
            : base(20, 4, 0)
        {
            ElementType = "CpuBase";
            StatusPorts.AddRange(StatusPortViewModel.Cop1StatusPorts);
            SetStatusPortsForIos();
            TargetConfig.DataInput.TypeCode.ModuleType = ModuleTypes.CpuWithoutEthernet;
        }
    }

    /// <summary>
    /// Represents the variant 2 of the CP-OS CPU "CPU-COP6EN-B".
    /// </summary>
    public sealed class CpuCOP2ENI_B_VM : CpuCop2ViewModelBase
    {
        /// <summary>
        /// The possible gateway modes for the CPU-COP6EN-B variant 2.
        /// </summary>
        public enum GatewayModeV2
        {
            [UsedImplicitly]
            Deactivated = 0,
            [UsedImplicitly]
            Modbus = 1,
            [UsedImplicitly]
            Profinet = 3
        }

        /// <summary>
        /// Gets or sets the gateway mode.
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Standard, 0)]
        [DisplayType(DisplayTypes.Enum, 6, "", "", true, null, EnabledBinding = "IsGatewayConfigurationAllowed")]
        public GatewayModeV2 Gateway
        {
            get { return (GatewayModeV2)GatewayProtected; }
            set { GatewayProtected = ((GatewayMode)value); }
        }

        /// <summary>
        /// Replaces the current gateway-object.
        /// </summary>
        /// <param name="mode">Gateway mode</param>
        /// <param name="gateway">Gateway view model</param>
        public override void ReplaceGateway(GatewayMode mode, IGateway gateway)
        {
            if (System.Enum.IsDefined(typeof(GatewayModeV2), (GatewayModeV2)mode))
            {
                base.ReplaceGateway(mode, gateway);
            }
        }
    }

    /// <summary>
    /// Represents the variant 2 of the CP-OS CPU "CPU-COP6EN-A".
    /// </summary>
    public sealed class CpuCOP2ENI_A_VM : CpuCop2ViewModelBase
    {
        /// <summary>
        /// The possible gateway modes for the CPU-COP6EN-A variant 2.
        /// </summary>
        public enum GatewayModeV1
        {
            [UsedImplicitly]
            Deactivated = 0,
            [UsedImplicitly]
            Modbus = 1
        }

        /// <summary>
        /// Gets or sets the gateway mode.
        /// </summary>
        [SerializationType]
        [DisplayCategory(DisplayCategoryAttribute.Categories.Standard, 0)]
        [DisplayType(DisplayTypes.Enum, 6, "", "", true, null, EnabledBinding = "IsGatewayConfigurationAllowed")]
        public GatewayModeV1 Gateway
        {
            get { return (GatewayModeV1)GatewayProtected; }
            set { GatewayProtected = ((GatewayMode)value) ; }
        }

        /// <summary>
        /// Replaces the current gateway-object.
        /// </summary>
        /// <param name="mode">Gateway mode</param>
        /// <param name="gateway">Gateway view model</param>
        public override void ReplaceGateway(GatewayMode mode, IGateway gateway)
        {
            if (System.Enum.IsDefined(typeof(GatewayModeV1), (GatewayModeV1)mode))
            {
                base.ReplaceGateway(mode, gateway);
            }
        }
    }
}
