/*
 * Holds the serializable settings shared by the adjustable on/off delay blocks: four delay values,
 * a mode, and an input count taken from the enabled pins. This constructor sizes the delay array
 * first, and subclass constructors then only pick the mode.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public abstract class AdjustableOnOffDelayBase : FunctionBlockBase
    {
        protected AdjustableOnOffDelayBase() : base(FunctionBlockTypes.OnOffDelay2, MaxInputs, NumOutputs)
        {
            Delay = new uint[DelayCount];
        }

        public const uint DelayTicks = 10;
        public const uint MinDelay = 0;
        public const uint MaxDelay = 600000;

        private const uint DelayCount = 4;
        private const uint MaxInputs = 5;
        private const uint NumOutputs = 2;

        [SerializationMember(10, 32)]
        public uint[] Delay { get; set; }
        [SerializationMember(11, 8)]
        public OnOffDelayModes Mode { get; set; }
        [SerializationMember(12, 8)]
        public uint InputNumberForSerialization
        {
            get { return HighestEnabledInputPin; }
            // Assignments are thrown away, so the serialized value always follows
            // HighestEnabledInputPin.
            set { }
        }
    }
}
