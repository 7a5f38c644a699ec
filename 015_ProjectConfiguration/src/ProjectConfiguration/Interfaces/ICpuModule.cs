/*
 * CPU module contract that extends the SDIO I/O module and fast shut-off configuration with a
 * logic engine, network presence, settable hardware-match and verification flags and an operating
 * state. TransferFixedInputFrom takes a fixed input and returns a bool.
 */
#region using Directives

using NLog;
using MeldaRo.Localization;
using MeldaRo.NativeMethods;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Tools;
using MeldaRo.ProjectConfiguration.Target.Sdo;

#endregion

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface ICpuModule : IIoModuleSdio, IFastShutOffConfig
    {
        LogicEngine LogicEngine { get; }

        bool IsHardwareMatching { get; set; }
        bool IsVerified { get; set; }
        bool HasNetwork { get; }
        OperatingStates OperatingState { get; set; }

        bool TransferFixedInputFrom(ConfigurationItemFixedInputHardware input);

        void UpdateVersionStation(ModuleVersionCodeExtended moduleVersionCodeExtended, SdCardInfo sdCardInfo);
        /// <summary>
        /// Swaps in the given gateway under the chosen GatewayMode; UpdateVersionStation takes
        /// extended version and SD card information.
        /// </summary>
        void ReplaceGateway(CpuCop2ViewModelBase.GatewayMode mode, IGateway gateway);
    }
}
