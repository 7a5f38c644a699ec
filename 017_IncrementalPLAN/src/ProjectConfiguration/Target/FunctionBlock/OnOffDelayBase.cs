/*
 * Base for on/off delay blocks with one input and one output, serializing a delay and a mode.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public abstract class OnOffDelayBase : FunctionBlockBase
    {
        protected OnOffDelayBase() : base(FunctionBlockTypes.OnOffDelay, NumInputs, NumOutputs)
        {
        }

        public const uint DelayTicks = 10;
        public const uint MinDelay = 0;
        /// <summary>
        /// Bounds for Delay; the property itself stores any uint it is given.
        /// </summary>
        public const uint MaxDelay = 600000;

        public const uint NumInputs = 1;
        public const uint NumOutputs = 1;

        /// <summary>
        /// Declared uint since MaxDelay, 600000, does not fit a ushort's 65535.
        /// </summary>
        [SerializationMember(10, 32)]
        public uint Delay { get; set; }
        [SerializationMember(11, 8)]
        [SerializationMemberPadding(8)]
        public OnOffDelayModes Mode { get; set; }
    }
}
