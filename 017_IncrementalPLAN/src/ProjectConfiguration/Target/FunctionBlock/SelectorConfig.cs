/*
 * Describes a selector block with eight inputs and nine outputs, so OutputMask starts at 511. It
 * also holds a discrepancy time and one error-port flag per input.
 */
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class SelectorConfig : FunctionBlockBase
    {
        #region Constants

        /// <summary>
        /// Refers to MaxInputs, declared below, so the error-port count always equals the input
        /// count.
        /// </summary>
        public const uint MaxErrorPorts = MaxInputs;

        public const uint MaxInputs = 8;

        public const ushort MaxTime = 10000; // [ms]

        public const uint MinInputs = 2;

        public const ushort MinTime = 0; // [ms]

        public const ushort TimeTicks = 10; // [ms]

        private const uint MaxOutputs = 9;

        #endregion

        #region Constructors

        public SelectorConfig() : base(FunctionBlockTypes.Selector, MaxInputs, MaxOutputs)
        {
            // The flag array is created with MaxInputs elements, one for each entry of Inputs.
            ErrorPortEnabled = ArrayUtil.CreateArray<bool>(MaxInputs);
        }

        #endregion

        /// <summary>
        /// Ranges from 0 to 10000 ms, up to 1000 multiples of TimeTicks.
        /// </summary>
        [SerializationMember(10, 16)]
        public ushort DiscrepancyTime { get; set; }

        [SerializationMember(11, 1)]
        public bool[] ErrorPortEnabled { get; set; }

        [SerializationMember(19, 8)]
        public uint InputNumberForSerialization
        {
            get { return HighestEnabledInputPin; }

            set { }
        }

        [SerializationMember(20, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }

            set { OutputMask = value; }
        } // [bitfield]
    }
}
