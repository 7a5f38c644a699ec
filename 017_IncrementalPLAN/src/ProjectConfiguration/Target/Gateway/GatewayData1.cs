/*
 * Section common to every gateway: module type and version codes, input and output packet sizes,
 * two 50-entry mapping tables and a CRC-16 checksum member. The constructor allocates every
 * reference member, so none is null; creating the tables in the opposite order to their
 * serialization numbers has no effect.
 */
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [ConfigurationTag("G4")]
    [SerializationClass(224)]
    public sealed class GatewayData1
    {
        public GatewayData1()
        {
            TypeCode = new ModuleTypeCode();
            VersionCode = new ModuleVersionCode();
            MappingToNetwork = new ushort[50];
            MappingFromNetwork = new ushort[50];
        }

        [SerializationMember(0, 0)] public ModuleTypeCode TypeCode { get; set; }
        [SerializationMember(1, 0)] public ModuleVersionCode VersionCode { get; set; }
        [SerializationMember(2, 8)] public byte PacketSizeInputData { get; set; }
        [SerializationMember(3, 8)] [SerializationMemberPadding(64)] public byte PacketSizeOutputData { get; set; }
        [SerializationMember(4, 16)] public ushort[] MappingFromNetwork { get; set; }
        [SerializationMember(5, 16)] public ushort[] MappingToNetwork { get; set; }

        [SerializationMember(6, 16)]
        [SerializationCrc16(ushort.MaxValue)]
        public ushort ChecksumData1 { get; set; }
    }
}
