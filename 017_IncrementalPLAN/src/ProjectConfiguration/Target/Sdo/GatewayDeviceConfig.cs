/*
 * Holds a fieldbus gateway's device address and baud rate, with the address ranges as constants: 1
 * to 127 for CAN and 3 to 125 for Profibus.
 */
using System.Xml.Serialization;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Sdo
{
	[SerializationClass(4)]
	[UsedImplicitly]
	public class GatewayDeviceConfig
	{
        protected const int SequenceNumberDerived = 10;

		public const ushort CanMaximumDeviceAddress = 127;

		public const ushort CanMinimumDeviceAddress = 1;

		public const ushort ProfibusMaximumDeviceAddress = 125;

		public const ushort ProfibusMinimumDeviceAddress = 3;

		[SerializationMember(1, 16)]
		public BaudrateTypes Baudrate { get; set; }

		[SerializationMember(0, 16)]
		public ushort DeviceAddress { get; set; }

		/// <summary>
		/// Members are numbered from 0, so Kbps125 is 0 and Kbps1000 is 4.
		/// </summary>
		public enum BaudrateTypes
		{
			Kbps125,

			Kbps250,

			Kbps500,

			Kbps800,
            
            Kbps1000
		}
	}
}
