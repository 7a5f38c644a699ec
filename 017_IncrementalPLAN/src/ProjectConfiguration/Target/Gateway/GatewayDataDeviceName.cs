/*
 * Holds the gateway device name as a fixed 240-byte, zero-padded UTF-8 buffer, followed by its
 * byte length, a flag, 24 reserved bytes and a CRC. The DeviceName property converts between
 * string and buffer: a write also updates the length, and a read trims the trailing zero padding.
 */
using System;
using System.Text;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [ConfigurationTag("G95")]
    [SerializationClass(268)]
    public sealed class GatewayDataDeviceName
    {
        private const int DeviceNameDataLength = 240;
        private const int ReservedLength = 24;

        public string DeviceName
        {
            get
            {
                return Encoding.UTF8.GetString(DeviceNameData).TrimEnd((char) 0);
            }

            set
            {
                // Stores the full encoded length before truncation, cast to byte: a 250-byte name
                // records 250, and a 300-byte name wraps to 44. A null value throws here.
                DeviceNameLength = (byte) Encoding.UTF8.GetByteCount(value);

                var encodedBytes = Encoding.UTF8.GetBytes(value);
                Array.Resize(ref encodedBytes, DeviceNameDataLength);

                DeviceNameData = encodedBytes;
                // The last byte is forced to zero, so at most 239 name bytes are kept and the
                // buffer always ends in a terminator.
                DeviceNameData[DeviceNameData.Length - 1] = 0;
            }
        }

        public GatewayDataDeviceName()
        {
            DeviceNameData = new byte[DeviceNameDataLength];
            Reserved = new byte[ReservedLength];
            UseNameFromDeviceConfig = true; // should be the default!
        }

        [SerializationMember(1, 8)] public byte[] DeviceNameData { get; set; }
        [SerializationMember(2, 8)] public byte DeviceNameLength { get; set; }
        [SerializationMember(3, 1)] [SerializationMemberPadding(7)] public bool UseNameFromDeviceConfig { get; set; }
        [SerializationMember(4, 8)] public byte[] Reserved { get; set; }
        [SerializationMember(5, 16)] [SerializationCrc16(ushort.MaxValue)] public ushort Crc { get; set; }
    }
}
