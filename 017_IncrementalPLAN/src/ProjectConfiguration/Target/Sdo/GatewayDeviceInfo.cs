using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
    /// <summary>
    /// 32 byte buffer is used as output buffer from hardware. 
    /// </summary>
    [SerializationClass(46)]
    [UsedImplicitly]
    public sealed class GatewayDeviceInfo
    {
        /// <summary>
        /// Maximum length of product name.
        /// </summary>
        private const int MaxProductNameSize = 32;
   
        /// <summary>
        /// Initialization of an object of this type.
        /// </summary>
        public GatewayDeviceInfo()
        {
            // The name buffer is always 32 bytes, whatever the name, and ProductNameSize carries
            // the valid length. Reading the widths as bits, the layout is 2+2+2+1+1+4+2+32 = 46
            // bytes, matching SerializationClass(46). Changing this length changes the structure
            // size.
            ProductName = new byte[MaxProductNameSize];
        }

        /// <summary>
        /// Device type.
        /// </summary>
        [SerializationMember(1, 16)]
        public ushort DeviceType { get; set; }

        /// <summary>
        /// Major version.
        /// </summary>
        [SerializationMember(3, 8)]
        public byte MajorVersion { get; set; }

        /// <summary>
        /// Minor version.
        /// </summary>
        [SerializationMember(4, 8)]
        public byte MinorVersion { get; set; }

        /// <summary>
        /// Product code.
        /// </summary>
        [SerializationMember(2, 16)]
        public ushort ProductCode { get; set; }

        /// <summary>
        /// Length is specified by <see cref="ProductNameSize"/>
        /// </summary>
        [SerializationMember(7, 8)]
        public byte[] ProductName { get; set; }

        /// <summary>
        /// Length of product name.
        /// </summary>
        [SerializationMember(6, 16)]
        public ushort ProductNameSize { get; set; }

        /// <summary>
        /// The unique serial number. 
        /// </summary>
        [SerializationMember(5, 32)]
        public uint SerialNumber { get; set; }

        /// <summary>
        /// The unique vendor ID from ODVA.
        /// </summary>
        [SerializationMember(0, 16)]
        public ushort VendorId { get; set; }
    }
}
