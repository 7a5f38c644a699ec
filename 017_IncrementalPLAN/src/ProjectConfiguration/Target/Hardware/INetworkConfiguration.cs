/*
 * Network settings for a device. Addresses are held as strings.
 */
namespace MeldaRo.ProjectConfiguration.Target.Hardware
{
  public interface INetworkConfiguration
  {
    bool HasCpuNetwork { get; }
    string DeviceName { get; }
    bool UseDhcp { get; }

    string IpAddress { get; }
    string NetworkMask { get; }
    string GatewayIpAddress { get; }
    /// <summary>
    /// Unlike the address members above, DNS, MAC and SNTP values can also be set.
    /// </summary>
    string DnsIpAddress { get; set; }

    string MacAddress { get; set; }

    string SntpServerName { get; set; }
  }
}
