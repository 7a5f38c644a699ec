/*
 * Base for reset blocks, registered as Reset with up to 8 inputs and 3 outputs. ResetLen holds the
 * reset length, and ResetPulseTime offers a two-value view of it. The serialized input count is
 * read from the enabled pins.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public abstract class RestartBase : FunctionBlockBase
    {
        protected RestartBase() : base(FunctionBlockTypes.Reset, MaxInputs, NumOutputs)
        {
            // Starts at 100, which reads back as Ms100.
            ResetLen = MinResetLen;
        }

        public const uint MaxMonitoredInputs = 7;
        public const uint MinMonitoredInputs = 1;

        private const uint NumOutputs = 3;
        private const uint MaxInputs = 8;
        private const uint MinInputs = 2;
        private const ushort MinResetLen = 100;

        [SerializationMember(10, 16)]
        public ushort ResetLen { get; set; }
        [SerializationMember(11, 8)]
        [SerializationMemberPadding(8)]
        public uint InputNumberForSerialization
        {
            get { return HighestEnabledInputPin; }
            // The setter ignores its input, so the serialized value always follows
            // HighestEnabledInputPin.
            set { }
        }
        public PulseTimes ResetPulseTime
        {
            get 
            {
                switch (ResetLen)
                {
                    case 100:
                        return PulseTimes.Ms100;
                    case 350:
                        return PulseTimes.Ms350;
                    default:
                        // Any other length, e.g. 200, also reads as Ms100.
                        return PulseTimes.Ms100;
                 }
            }

            set
            {
                // An enum value whose underlying number is 0 stores 100; any other stores 350.
                ResetLen = (ushort)(((int)value == 0) ? 100 : 350);
            }
        }
    }
}
