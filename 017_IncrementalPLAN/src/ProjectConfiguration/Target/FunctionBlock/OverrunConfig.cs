/*
 * Describes an overrun block with five inputs and four outputs, giving an initial OutputMask of
 * 15. It starts in OneChannel mode with plausibility Inactive and a minimum time of MinTimeValue,
 * 100 ms.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class OverrunConfig : FunctionBlockBase
    {
        #region Constants

        /// <summary>
        /// Both limits are multiples of TimeTicks: 10 and 1000 ticks of 10 ms.
        /// </summary>
        public const ushort MaxTimeValue = 10000; // [ms]

        public const ushort MinTimeValue = 100; // [ms]

        public const ushort TimeTicks = 10; // [ms]

        private const uint MaxInputs = 5;

        private const uint MaxOutputs = 4;

        #endregion

        #region Constructors

        public OverrunConfig() : base(FunctionBlockTypes.Overrun, MaxInputs, MaxOutputs)
        {
            Mode = OverrunModes.OneChannel;
            Plausibility = PlausibilityTypes.Inactive;
            Mintime = MinTimeValue; // [ms]
        }

        #endregion

        #region Enums

        public enum OverrunModes
        {
            OneChannel = 1,

            DualChannel = 2,

            DualChannelTwice = 3
        }

        /// <summary>
        /// Values start at 1, so without the constructor's assignment Plausibility would hold 0,
        /// which is neither Active nor Inactive.
        /// </summary>
        public enum PlausibilityTypes
        {
            Active = 1,

            Inactive = 2
        }

        #endregion

        /// <summary>
        /// Members 11, 12 and 13 have second arguments of 8, and this member adds padding of 8.
        /// </summary>
        [SerializationMember(13, 8)]
        [SerializationMemberPadding(8, PaddingTypes.Right)]
        public uint InputNumberForSerialization
        {
            get { return HighestEnabledInputPin; }
            set { }
        }

        [SerializationMember(10, 16)]
        public ushort Mintime { get; set; }

        [SerializationMember(11, 8)]
        public OverrunModes Mode { get; set; }

        [SerializationMember(14, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }

            set { OutputMask = value; }
        }

        [SerializationMember(12, 8)]
        public PlausibilityTypes Plausibility { get; set; }
    }
}
