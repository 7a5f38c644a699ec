/*
 * Short ticket for a safety controller: an operating time and a 12-byte serial buffer allocated at
 * construction.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
	public sealed class SafetyControllerTicketShort
	{
		public SafetyControllerTicketShort()
		{
			Serial = new byte[12];
		}

		[SerializationMember(0, 16)]
		public ushort OperatingTime { get; set; }

		[SerializationMember(1, 8)]
		public byte[] Serial { get; set; }
	}
}
