/*
 * One gateway data byte as a repository configuration item: its data bits, its owning gateway and
 * a settable ReservedDataByte from ReservedDataBytes.
 */
using System.Collections.Generic;
using NLog;

using MeldaRo.ObjectRepository.Interfaces;
using static MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.ReservedDataBytes;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IGatewayDataByteFactory : IConfigurationItem, IRepositoryItem
    {
        IList<IGatewayDataBit> DataBits { get; }

        IConfigurationItemGateway Gateway { get; }

        ReservedDataByte ReservedFactory { get; set; }
    }
}
