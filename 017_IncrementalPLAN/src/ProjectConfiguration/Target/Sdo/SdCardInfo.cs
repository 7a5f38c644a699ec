/*
 * Describes the SD card fitted to the target as a 62-byte SDO. It holds vendor and product names
 * as fixed byte buffers, versions, serial number, production date, capacity, two flag bits and
 * wear counters. The string properties decode the name buffers through SdoUtil each time they are
 * read.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// The 62 bytes break down as: names 12+20, ProductVersion 2, three 32-bit fields 12, Capacity
    /// 1, the two flag bits plus 6 pad bits 1, three 32-bit counters 12, and SpareCapacity 1 plus 1
    /// pad byte.
    /// </summary>
    [SerializationClass(62)]
    [UsedImplicitly]
    public sealed class SdCardInfo
    {
        #region Static Fields
        const int MaxProductNameSize = 20;
        const int MaxVendorNameSize = 12;
        #endregion

        #region Public Constructors
        /// <summary>
        /// Each name buffer is allocated at its maximum size, which gives it its place in the
        /// layout. An array of any other length would shift every member after it.
        /// </summary>
        public SdCardInfo()
        {
            VendorName = new byte[MaxVendorNameSize];
            ProductName = new byte[MaxProductNameSize];
        }
        #endregion

        #region Public Properties
        [SerializationMember(6, 8)]
        public byte Capacity { get; set; }

        /// <summary>
        /// IsWriteProtect (index 7) comes before this flag (index 8), and the 6 pad bits complete
        /// the byte.
        /// </summary>
        [SerializationMember(8, 1), SerializationMemberPadding(6)]
        public bool IsCrc7Valid { get; set; }

        [SerializationMember(7, 1)]
        public bool IsWriteProtect { get; set; }

        [SerializationMember(10, 32)]
        public uint PowerCycles { get; set; }

        [SerializationMember(1, 8)]
        public byte[] ProductName { get; set; }

        public string ProductNameString
        {
            get
            {
                return SdoUtil.ConvertFromSdoString(ProductName);
            }
        }

        [SerializationMember(2, 16)]
        public ushort ProductVersion { get; set; }

        [SerializationMember(5, 32)]
        public uint ProductionDate { get; set; }

        [SerializationMember(4, 32)]
        public uint SerialNumber { get; set; }

        [SerializationMember(3, 32)]
        public uint SoftwareVersion { get; set; }

        [SerializationMember(12, 8), SerializationMemberPadding(8)]
        public byte SpareCapacity { get; set; }

        [SerializationMember(11, 32)]
        public uint SupplyVoltage { get; set; }

        [SerializationMember(0, 8)]
        public byte[] VendorName { get; set; }

        public string VendorNameString
        {
            get
            {
                return SdoUtil.ConvertFromSdoString(VendorName);
            }
        }

        [SerializationMember(9, 32)]
        public uint WriteCycles { get; set; }
        #endregion
    }
}
