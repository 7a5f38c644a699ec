/*
 * EtherNet/IP gateway configuration with three sections (EtherNet/IP data, device name and tag
 * names) on the shared default mapping.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [ConfigurationTag("GatewayEtherNetIP")]
    [SerializationClass(10000)]
    public sealed class GatewayEthernetIpConfig : GatewayBase<GatewayDataEthernetIp, GatewayDataDeviceName, GatewayDataTagName>
    {
        public GatewayEthernetIpConfig() : base(GatewayMapping34.Default)
        {
        }
    }
}
