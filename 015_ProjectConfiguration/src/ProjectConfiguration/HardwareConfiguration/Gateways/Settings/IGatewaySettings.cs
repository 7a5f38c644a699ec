/*
 * Combines the gateway view contract (IsTreeEnabled, SetToDefault) with configuration-item
 * behaviour and adds one parameterless OnUpdate hook.
 */
using MeldaRo.Tools;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.Settings
{
    /// <summary>
    /// Defines the <see cref="IGatewaySettings" />.
    /// </summary>
    public interface IGatewaySettings : IGatewayView, IConfigurationItem
    {
        void OnUpdate();
    }
}
