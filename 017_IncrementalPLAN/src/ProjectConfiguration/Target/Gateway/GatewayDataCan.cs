/*
 * CAN data section made of the GatewayDeviceConfig settings plus a CRC-16 checksum member; it has
 * the same tag and class number as GatewayDataProfiBus.
 */
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [ConfigurationTag("G98")]
    [SerializationClass(6)]
    public sealed class GatewayDataCan : GatewayDeviceConfig
    {
        [SerializationMember(10, 16)]
        [SerializationCrc16(ushort.MaxValue)]
        public ushort ChecksumDataCan { get; set; }
    }
}
