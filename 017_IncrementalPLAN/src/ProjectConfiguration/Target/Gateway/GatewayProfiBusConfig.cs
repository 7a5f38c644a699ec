/*
 * PROFIBUS gateway configuration with a single GatewayDataProfiBus section, starting from the
 * shared default mapping.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [ConfigurationTag("GatewayProfiBus")]
    [SerializationClass(10000)]
    public sealed class GatewayProfiBusConfig : GatewayBase<GatewayDataProfiBus>
    {
        public GatewayProfiBusConfig() : base(GatewayMapping34.Default)
        {
        }
    }
}
