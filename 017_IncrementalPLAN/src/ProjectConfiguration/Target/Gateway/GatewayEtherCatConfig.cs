/*
 * EtherCAT gateway configuration with an address section and a device-name section, starting from
 * the shared default mapping.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [ConfigurationTag("GatewayEtherCat")]
    [SerializationClass(10000)]
    public class GatewayEtherCatConfig : GatewayBase<GatewayDataEtherCatAddress, GatewayDataDeviceName>
    {
        public GatewayEtherCatConfig() : base(GatewayMapping34.Default)
        {
        }
    }
}
