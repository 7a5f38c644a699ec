/*
 * Bundles the Ethernet settings of a gateway: PLC addresses for IPv4 and IPv6, a port range, a
 * device address, the nested TCP, send and receive configs, timing values, and tables of send and
 * receive addresses and heartbeats. A CRC-16 member ends it. The constructor is protected, so only
 * derived classes create it, and it fills every array and nested object so that none of them
 * starts null.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
	public class GatewayDataEthernet
	{
		protected GatewayDataEthernet()
		{
			SendConfig = new EthernetSendConfig();
			ReceiveConfig = new EthernetReceiveConfig();
			TcpConfig = new EthernetTcpConfig();
			// Four bytes hold an IPv4 address, and the eight 16-bit groups on the next line hold
			// an IPv6 address.
			PlcIpAddressV4 = new byte[4];
			PlcIpAddressV6 = new ushort[8];
			AddressSendData = new ushort[4];
			HeartbeatSendData = new ushort[4];
			// The receive tables have five entries, while the send tables above have four.
			AddressReceiveData = new ushort[5];
			HeartbeatReceiveData = new ushort[5];
		}

		[SerializationMember(0, 8)]
		public byte[] PlcIpAddressV4 { get; set; }

		[SerializationMember(1, 16)]
		public ushort[] PlcIpAddressV6 { get; set; }

		[SerializationMember(2, 16)]
		public ushort PortMinimum { get; set; }

		[SerializationMember(3, 16)]
		public ushort PortMaximum { get; set; }

		[SerializationMember(4, 8)]
		public byte PlcDeviceAddress { get; set; }

		[SerializationMember(5, 0)]
		public EthernetTcpConfig TcpConfig { get; set; }

		[SerializationMember(6, 0)]
		public EthernetSendConfig SendConfig { get; set; }

		[SerializationMember(7, 0)]
		public EthernetReceiveConfig ReceiveConfig { get; set; }

		[SerializationMember(8, 16)]
		public ushort ConnectionWaitTime { get; set; }

		[SerializationMember(9, 16)]
		public ushort PlcUpdateTime { get; set; }

		[SerializationMember(10, 16)]
		public ushort[] AddressSendData { get; set; }

		[SerializationMember(11, 16)]
		public ushort[] HeartbeatSendData { get; set; }

		[SerializationMember(12, 16)]
		public ushort[] AddressReceiveData { get; set; }

		[SerializationMember(13, 16)]
		public ushort[] HeartbeatReceiveData { get; set; }

		/// <summary>
		/// The checksum has the highest member number, 14, and is marked for a CRC-16 with start
		/// value 0xffff.
		/// </summary>
		[SerializationMember(14, 16)]
		[SerializationCrc16(0xffff)]
		public ushort Crc { get; set; }
	}
}
