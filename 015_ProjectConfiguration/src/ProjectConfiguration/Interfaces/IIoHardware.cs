/*
 * Contract for an I/O hardware configuration item that is told when it is added to or removed from
 * a module container, and is given status ports.
 */
namespace MeldaRo.ProjectConfiguration.Interfaces
{
    using System.Collections.Generic;

    using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
    using MeldaRo.ProjectConfiguration.HardwareConfiguration;

    public interface IIoHardware : IConfigurationItemIo
    {
        void AddedToModule(IIoHardwareContainer moduleContainer);

        void RemovedFromModule();

        void SetStatusPorts(IList<StatusPortViewModel> statusPorts);
    }
}
