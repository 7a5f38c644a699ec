/*
 * Configures a contact-monitor block with exactly 2 inputs and 2 outputs, serializing a maximum
 * delay and the output mask.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class ContactMonitorConfig : FunctionBlockBase
    {
        public ContactMonitorConfig() : base(FunctionBlockTypes.ContactMonitor, NumInputs, MaxOutputs)
        {
            // New instances start at the lower bound, 100, so the delay begins inside
            // MinDelayValue..MaxDelayValue.
            MaxDelay = MinDelayValue;
        }

        public const ushort DelayTicks = 10;
        public const ushort MinDelayValue = 100;
        public const ushort MaxDelayValue = 1000;
        private const uint NumInputs = 2;
        private const uint MaxOutputs = 2;

        [SerializationMember(10, 16)]
        public ushort MaxDelay { get; set; }
        [SerializationMember(11, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }
            set { OutputMask = value; }
        }
    }
}
