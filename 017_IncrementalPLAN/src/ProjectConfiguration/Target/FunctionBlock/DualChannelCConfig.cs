/*
 * Describes a dual-channel block with four inputs and three outputs, giving an initial OutputMask
 * of 7, plus two discrepancy times.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class DualChannelCConfig : FunctionBlockBase
    {
        #region Constants

        /// <summary>
        /// The 0 to 500 ms range is up to 50 multiples of TimeTicks.
        /// </summary>
        public const ushort MaxTime = 500; // [ms]

        public const ushort MinTime = 0; // [ms]

        public const ushort TimeTicks = 10; // [ms]

        private const uint NumInputs = 4;

        private const uint NumOutputs = 3;

        #endregion

        #region Constructors

        public DualChannelCConfig() : base(FunctionBlockTypes.DualChannelC, NumInputs, NumOutputs)
        {
            // Both times start at MinTime, 0 ms.
            DiscrepancyTime1 = 0;
            DiscrepancyTime2 = 0;
        }

        #endregion

        // [ms]
        [SerializationMember(10, 16)]
        public ushort DiscrepancyTime1 { get; set; }

        // [ms]
        [SerializationMember(11, 16)]
        public ushort DiscrepancyTime2 { get; set; }

        [SerializationMember(12, 16)]
        public uint OutMaskForSerialization
        {
            // Exposes the inherited OutputMask for serialization; writing here replaces it.
            get { return OutputMask; }

            set { OutputMask = value; }
        }
    }
}
