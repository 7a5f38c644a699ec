/*
 * PROFINET data section built on the Ethernet settings. The constructor sizes the send-address and
 * heartbeat arrays to 5 and 3, enables send blocks 0 to 3 and receive blocks 0 to 4, turns on TCP
 * data send and receive, and sets ports 34962 to 34964.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [ConfigurationTag("G97")]
    [SerializationClass(70)]
    public sealed class GatewayDataProfiNet : GatewayDataEthernet
    {
        public GatewayDataProfiNet()
        {
            AddressSendData = new ushort[5];
            HeartbeatSendData = new ushort[3];

            SendConfig.BlockActive[0] = true;
            SendConfig.BlockActive[1] = true;
            SendConfig.BlockActive[2] = true;
            SendConfig.BlockActive[3] = true;

            ReceiveConfig.BlockActive[0] = true;
            ReceiveConfig.BlockActive[1] = true;
            ReceiveConfig.BlockActive[2] = true;
            ReceiveConfig.BlockActive[3] = true;
            ReceiveConfig.BlockActive[4] = true;

            TcpConfig.DataReceiveEnabled = true;
            TcpConfig.DataSendEnabled = true;

            PortMinimum = 34962;
            PortMaximum = 34964;
        }
    }
}
