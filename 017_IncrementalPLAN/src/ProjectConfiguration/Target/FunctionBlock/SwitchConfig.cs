/*
 * Describes a switch block with five inputs and six outputs, giving an initial OutputMask of 63.
 * Its settings are a channel mode, an evaluation mode, a function-test flag and three discrepancy
 * times. The constructor starts in single-channel mode with all times at 0.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class SwitchConfig : FunctionBlockBase
    {
        #region Constants

        /// <summary>
        /// Each discrepancy time ranges from 0 to 30000 ms, up to 3000 multiples of TimeTicks.
        /// </summary>
        public const ushort MaxTime = 30000; // [ms]

        public const ushort MinTime = 0; // [ms]

        public const ushort TimeTicks = 10; // [ms]

        private const uint MaxInputs = 5;

        private const uint MaxOutputs = 6;

        #endregion

        #region Constructors

        public SwitchConfig() : base(FunctionBlockTypes.Switch, MaxInputs, MaxOutputs)
        {
            DiscrepancyTime1 = 0;
            DiscrepancyTime1And2 = 0;
            DiscrepancyTime2 = 0;
            ChannelMode = ChannelModes.SingleChannelMode;
        }

        #endregion

        #region Enums

        /// <summary>
        /// Values start at 1, so without the constructor's assignment ChannelMode would hold 0,
        /// which is none of these modes.
        /// </summary>
        public enum ChannelModes
        {
            SingleChannelMode = 1,

            DualChannelOnePair = 2,

            DualChannelTwoPair = 3
        }

        public enum EvaluationModes
        {
            Complementary = 0,

            Equivalent = 1
        }

        #endregion

        /// <summary>
        /// Members 10 to 12 have second arguments 2, 1 and 1; with FunctionTestInput's padding of
        /// 12 they total 16, matching the 16 of the three time members.
        /// </summary>
        [SerializationMember(10, 2)]
        public ChannelModes ChannelMode { get; set; }

        [SerializationMember(13, 16)]
        public ushort DiscrepancyTime1 { get; set; } // [ms]

        [SerializationMember(15, 16)]
        public ushort DiscrepancyTime1And2 { get; set; } // [ms]

        [SerializationMember(14, 16)]
        public ushort DiscrepancyTime2 { get; set; } // [ms]

        /// <summary>
        /// The constructor does not set EvaluationMode, so it starts at 0, Complementary.
        /// </summary>
        [SerializationMember(11, 1)]
        public EvaluationModes EvaluationMode { get; set; }

        [SerializationMember(12, 1)]
        [SerializationMemberPadding(12, PaddingTypes.Right)]
        public bool FunctionTestInput { get; set; }

        [SerializationMember(16, 8)]
        [SerializationMemberPadding(8, PaddingTypes.Right)]
        public uint InputNumberForSerialization
        {
            get { return HighestEnabledInputPin; }
            set { }
        }

        [SerializationMember(17, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }
            set { OutputMask = value; }
        }
    }
}
