/*
 * Gateway module contract combining hardware, configuration and zoom behaviour with switchable
 * views, where CurrentView is set from GatewayViews. Export and Import each take a file name, and
 * Import adds separate CPU-to-network and network-to-CPU flags. UpdateVersionStation takes version
 * and SD card data.
 */
using MeldaRo.ProjectConfiguration.Target.Gateway;
using NLog;
using MeldaRo.Localization;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IGateway : IConfigurationItemGateway, IConfigurationItemHardware, IGatewayConfig, IHardwareModule, IZoomableView
    {
        IGatewayView CurrentView
        {
            get;
            set;
        }

        ICollectionChanged<IGatewayView> GatewayViews { get; }

        void Export(string fileName);
        void Import(string fileName, bool cpuToNetwork, bool networkToCpu);

        void UpdateVersionStation(ModuleVersionCodeExtended moduleVersionCodeExtended, SdCardInfo sdCardInfo);
    }
}
