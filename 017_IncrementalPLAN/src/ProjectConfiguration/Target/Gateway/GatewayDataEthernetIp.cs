/*
 * EtherNet/IP data section: Ethernet settings with little-endian TCP byte format and the port
 * range fixed to the single port 44818.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [ConfigurationTag("G97")]
    [SerializationClass(70)]
    public sealed class GatewayDataEthernetIp : GatewayDataEthernet
    {
        public GatewayDataEthernetIp()
        {
            TcpConfig.ByteFormatLittleEndian = true;
            PortMinimum = 44818;
            PortMaximum = 44818;
        }
    }
}
