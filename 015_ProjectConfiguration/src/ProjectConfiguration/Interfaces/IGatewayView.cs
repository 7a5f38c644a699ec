/*
 * Gateway view configuration item with a read-only tree-enabled flag and a SetToDefault reset.
 */
using MeldaRo.ProjectConfiguration.Target.Gateway;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IGatewayView : IConfigurationItem
    {
        bool IsTreeEnabled { get; }

        void SetToDefault();
    }
}
