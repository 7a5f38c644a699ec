/*
 * Holds the send settings of an Ethernet gateway link as serialized members: an update initiator,
 * three send-mode flags and an array of four block activation flags.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
	[SerializationClass(1)]
	public class EthernetSendConfig
	{
		public EthernetSendConfig()
		{
			// BlockActive is created here with four false entries, so a new config starts with
			// every block inactive.
			BlockActive = new bool[4];
		}

		[SerializationMember(0, 1)]
		public UpdateInitiators IsMaster { get; set; }

		[SerializationMember(1, 1)]
		public bool SendOnChange { get; set; }

		[SerializationMember(2, 1)]
		public bool SendPeriodic { get; set; }

		[SerializationMember(3, 1)]
		public bool SendAsOneTag { get; set; }

		[SerializationMember(4, 1)]
		public bool[] BlockActive { get; set; }
	}
}
