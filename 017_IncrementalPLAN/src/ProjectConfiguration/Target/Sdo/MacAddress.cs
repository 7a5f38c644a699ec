using System.Net.NetworkInformation;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The structure used to access the mac address of the CPU module.
    /// </summary>
    [SerializationClass (8)]
    [UsedImplicitly]
    public sealed class MacAddress
    {
        /// <summary>
        /// The physical address size must be 6.
        /// </summary>
        internal const int PhysicalAddressSize = 6;

        /// <summary>
        /// Initializes a new empty instance of the MacAddress class.
        /// </summary>
        public MacAddress()
        {
            // These are six zero bytes. With the 2-byte CRC that follows, they make the 8 bytes in
            // SerializationClass.
            AddressBytes = new byte[PhysicalAddressSize];
        }

        /// <summary>
        /// Initializes a new instance of the MacAddress class.
        /// </summary>
        /// <param name="address"> Mac address string to be parsed. </param>
        public MacAddress(string address)
        {
            PhysicalAddress physicalAddress = PhysicalAddress.Parse(address);
            // Parse throws FormatException for malformed text and returns None for null, so this
            // check reports null input with a MeldaRoException.
            if (PhysicalAddress.None.Equals(physicalAddress))
            {
                throw new MeldaRoException("Physical address {0} is not valid.", address);
            }

            AddressBytes = physicalAddress.GetAddressBytes();
        }

        /// <summary>
        /// Gets or sets the mac address.
        /// </summary>
        [SerializationMember (0, 8)]
        public byte[] AddressBytes { get; set; }

        /// <summary>
        /// Gets or sets the CRC of all remaining bytes in the structure.
        /// </summary>
        [SerializationMember (1, 16)]
        [SerializationCrc16 (0xFFFF)]
        public ushort ChecksumMacAddress { get; set; }

        /// <summary>
        /// Gets the physical address (MAC) in string format.
        /// </summary>
        /// <returns> Physical address (MAC) in string format. </returns>
        public override string ToString()
        {
            string hexString = string.Empty;
            foreach (byte b in AddressBytes)
            {
                // The separator goes before every byte except the first. Bytes 0x0A and 0x1B give
                // "0A-1B", and an empty array gives an empty string.
                if (!string.IsNullOrEmpty(hexString))
                {
                    hexString += "-";
                }

                hexString += string.Format("{0:X2}", b);
            }
            return hexString;
        }
    }
}
