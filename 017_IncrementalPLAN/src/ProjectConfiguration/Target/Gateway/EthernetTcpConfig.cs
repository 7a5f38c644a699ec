/*
 * Holds the TCP options of an Ethernet gateway link as four serialized flags. UseIpV6 and
 * DataReceiveEnabled also carry padding attributes, of one and three unsigned integer units.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
	[SerializationClass(1)]
	public class EthernetTcpConfig
	{
		[SerializationMember(0, 1)]
		[SerializationMemberPadding(1, PaddingTypes.UnsignedInteger)]
		public bool UseIpV6 { get; set; }

		[SerializationMember(2, 1)]
		public bool ByteFormatLittleEndian { get; set; }

		[SerializationMember(3, 1)]
		public bool DataSendEnabled { get; set; }

		[SerializationMember(4, 1)]
		[SerializationMemberPadding(3, PaddingTypes.UnsignedInteger)]
		public bool DataReceiveEnabled { get; set; }
	}
}
