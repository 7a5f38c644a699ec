/*
 * CAN gateway configuration with a single GatewayDataCan section, starting from the shared default
 * mapping.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [ConfigurationTag("GatewayCan")]
    [SerializationClass(10000)]
    public sealed class GatewayCanConfig : GatewayBase<GatewayDataCan>
    {
        public GatewayCanConfig() : base(GatewayMapping34.Default)
        {
        }
    }
}
