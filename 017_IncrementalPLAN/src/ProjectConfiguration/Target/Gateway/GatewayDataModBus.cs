/*
 * Modbus data section: shared Ethernet settings with the port range narrowed to the single port
 * 502.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [ConfigurationTag("G97")]
    [SerializationClass(70)]
    public sealed class GatewayDataModBus : GatewayDataEthernet
    {
        public GatewayDataModBus()
        {
            PortMinimum = 502;
            PortMaximum = 502;
        }
    }
}
