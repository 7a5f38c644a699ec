using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The structure used to retrieve MAC addresses on Sercos Multicast protocol.
    /// </summary>
    [SerializationClass (58)]
    [UsedImplicitly]
    public sealed class Multicast
    {
        /// <summary>
        /// The size of an IPv4 address.
        /// </summary>
        private const int Ipv4AddressSize = 4;

        /// <summary>
        /// The size of an IPv6 address.
        /// </summary>
        private const int Ipv6AddressSize = 8;

        /// <summary>
        /// The size of node name.
        /// </summary>
          private const int StationNameSize = 32;

          /// <summary>
          /// Creation and initialisation
          /// </summary>
          public Multicast()
          {
            // Six MAC bytes, four IPv4 bytes, eight 16-bit IPv6 groups (16 bytes) and the 32-byte
            // name add up to the 58 bytes in SerializationClass.
            this.MacAddress = new byte[6];
            Ipv4Address = new byte[Ipv4AddressSize];
            // Ipv6AddressSize counts 16-bit groups, not bytes.
            Ipv6Address = new ushort[Ipv6AddressSize];
            StationName = new byte[StationNameSize];
        }

        /// <summary>
        /// Gets the IP Address string.
        /// </summary>
        public string IpAddressString
        {
            get
            {
                return string.Format( "{0}.{1}.{2}.{3}", Ipv4Address[3], Ipv4Address[2], Ipv4Address[1], Ipv4Address[0]);
            }
        }

        /// <summary>
        /// The IPv4 address.
        /// </summary>
        [SerializationMember (1, 8)]
        public byte[] Ipv4Address { get; set; }

        /// <summary>
        /// The IPv6 address.
        /// </summary>
        [SerializationMember (2, 16)]
        public ushort[] Ipv6Address { get; set; }

        /// <summary>
        /// The MAC address.
        /// </summary>
        [SerializationMember (0, 8)]
        public byte[] MacAddress { get; set; }

        /// <summary>
        /// Gets the MAC Address string.
        /// </summary>
        public string MacAddressString
        {
            get
            {
                // This gives lowercase two-digit hex joined by colons, e.g. "00:1a:2b:3c:4d:5e",
                // unlike the upper-case dash form of the MacAddress class. The array needs at
                // least six bytes.
                return string.Format(
                    "{0:x02}:{1:x02}:{2:x02}:{3:x02}:{4:x02}:{5:x02}",
                    this.MacAddress[0],
                    this.MacAddress[1],
                    this.MacAddress[2],
                    this.MacAddress[3],
                    this.MacAddress[4],
                    this.MacAddress[5]);
            }
        }

        /// <summary>
        /// Gets the station name.
        /// <para>Range: 0 ... 255</para>
        /// <para>Access: Ethernet / Serial</para>
        /// </summary>
        [SerializationMember (3, 8)]
        public byte[] StationName { get; set; }

        /// <summary>
        /// Gets the station name string.
        /// </summary>
        public string StationNameString
        {
            get { return SdoUtil.ConvertFromSdoString(StationName); }
        }
    }
}
