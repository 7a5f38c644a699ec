/*
 * Turns a gateway configuration tag into the bus name shown to the user, using localized resource
 * text for known tags and a textual fallback for the rest.
 */
using System.Collections.Generic;
using MeldaRo.ProjectConfiguration.Resources;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.Settings
{
    public static class GatewayBusNameMapping
    {
        [NotNull]
        private static readonly Dictionary<string, string> GatewayBusNameMappingDictionary =
          new Dictionary<string, string>
        {
            { "GatewayModbus", Resource.ConfigurationModbus},
            { "GatewayEtherNetIP", Resource.ConfigurationEtherNetIp},
            { "GatewayProfinetIO", Resource.ConfigurationProfinet},
            { "GatewayCan", Resource.ConfigurationCanOpen },
            { "GatewayEtherCat", Resource.ConfigurationEtherCat },
            { "GatewayProfiBus", Resource.ConfigurationProfiBus}
        };

        [NotNull]
        public static string GetBusName([NotNull] string gateway)
        {
            // The lookup is exact and case-sensitive; a null tag makes ContainsKey throw
            // ArgumentNullException.
            if (GatewayBusNameMappingDictionary.ContainsKey(gateway))
            {
                return GatewayBusNameMappingDictionary[gateway];
            }
            // A tag without "Gateway" comes back unchanged; otherwise the first "Gateway".Length
            // characters are dropped, e.g. "GatewayFoo" becomes "Foo".
            if (!gateway.Contains("Gateway"))
            {
                return gateway;
            }
            return gateway.Substring("Gateway".Length);
        }
    }
}
