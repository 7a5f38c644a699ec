/*
 * Modbus gateway configuration with a single GatewayDataModBus section, starting from the shared
 * default mapping.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [ConfigurationTag("GatewayModbus")]
    [SerializationClass(10000)]
    public sealed class GatewayModBusConfig : GatewayBase<GatewayDataModBus>
    {
        public GatewayModBusConfig() : base(GatewayMapping34.Default)
        {
        }
    }
}
