/*
 * Abstract configuration for fast shut-off function blocks with eight input slots and one output.
 * The constructor records the bypass choice and allocates two eight-entry mask arrays, all false.
 * The serialized input count is never stored; it is derived from Inputs on each read.
 */
using System.Linq;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public abstract class FastShutOffBase : FunctionBlockBase
    {
        public const uint MinInputs = 1;
        /// <summary>
        /// Evaluates to 7, the last of the eight slots; a constant may reference one declared
        /// later.
        /// </summary>
        public const int IndexBypassInput = (int) MaxInputsInternal - 1;
        private const uint MaxInputsInternal = 8;
        private const uint NumOutputs = 1;

        protected FastShutOffBase(bool hasBypass) : //set fixed max inputs
            base(FunctionBlockTypes.FastShutOff, MaxInputsInternal, NumOutputs)
        {
            BypassUsed = hasBypass;
            MaskZoneA = new bool[MaxInputsInternal];
            MaskZoneB = new bool[MaxInputsInternal];
        }

        [SerializationMember(11, 8)] public bool BypassUsed { get; set; }

        [SerializationMember(12, 8)]
        [SerializationMemberPadding(8)]
        public uint InputNumberForSerialization
        {
            // Counts only slots whose IoType is not Invalid, so empty slots don't add to the
            // total.
            get { return (uint)Inputs.Count(a => a.IoType != ProjectConfiguration.Target.Hardware.IoTypes.Invalid); }
            // Assigned values are discarded, so reading back always reflects the current Inputs.
            set { }
        }

        [SerializationMember(13, 1)] public bool[] MaskZoneA { get; set; }

        [SerializationMember(14, 1)] public bool[] MaskZoneB { get; set; }

        [SerializationMember(10, 8)] public byte ModuleIndex { get; set; }
    }
}
