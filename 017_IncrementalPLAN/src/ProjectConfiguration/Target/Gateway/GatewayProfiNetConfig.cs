/*
 * PROFINET gateway configuration with a single GatewayDataProfiNet section, starting from the
 * shared default mapping.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [ConfigurationTag("GatewayProfinetIO")]
    [SerializationClass(10000)]
    public sealed class GatewayProfiNetConfig : GatewayBase<GatewayDataProfiNet>
    {
        public GatewayProfiNetConfig() : base(GatewayMapping34.Default)
        {
        }
    }
}
