/*
 * Receive-side gateway settings: who initiates updates, five block-active flags and which Modbus
 * register kind is addressed. The constructor creates all five flags as false and selects holding
 * registers, while IsMaster keeps its enum default.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.Gateway
{
    [SerializationClass(1)]
    public class EthernetReceiveConfig
    {
        public enum ModbusAddressModes
        {
            HoldingRegisters,
            InputRegisters
        }

        public EthernetReceiveConfig()
        {
            BlockActive = new bool[5];
            AddressModes = ModbusAddressModes.HoldingRegisters;
        }

        [SerializationMember(0, 1)] public UpdateInitiators IsMaster { get; set; }
        [SerializationMember(1, 1)] [SerializationMemberPadding(1)] public bool[] BlockActive { get; set; }
        [SerializationMember(2, 1)] public ModbusAddressModes AddressModes { get; set; }
    }
}
