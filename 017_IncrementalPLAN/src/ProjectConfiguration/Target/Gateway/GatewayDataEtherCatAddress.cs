/*
 * Gateway device configuration variant tagged G98. It adds one checksum member, marked for a
 * CRC-16 with start value 0xffff.
 */
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
	[SerializationClass(6)]
	[ConfigurationTag("G98")]
	public sealed class GatewayDataEtherCatAddress : GatewayDeviceConfig
	{
		[SerializationMember(10, 16)]
		[SerializationCrc16(0xffff)]
		public ushort ChecksumDataEtherCat { get; set; }
	}
}
