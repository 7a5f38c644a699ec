/*
 * Holds the serializable settings of a single-stroke press block: release flags, on-mode, startup
 * muting, restart interlock, a pulse time, a 16-bit startup muting time, and the output mask. The
 * first seven fields share one 16-bit group. The constructor leaves all of them at their type
 * defaults.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class PressSingleStrokeConfig : FunctionBlockBase
    {
        public PressSingleStrokeConfig()
            : base(FunctionBlockTypes.PressSingleStroke, MaxInputs, MaxOutputs)
        {
        }

        private const uint MaxInputs = 7;
        private const uint MaxOutputs = 2;

        /// <summary>
        /// 0 lies below MinTime, which keeps it distinct from every value in the range 1 to 7200.
        /// </summary>
        public const ushort InactiveTime = 0;
        public const ushort MinTime = 1;
        public const ushort MaxTime = 7200;

        public enum OnModeTypes
        {
            Stepping,
            StartOnce
        }

        public enum OnMutingAtStartupTypes
        {
            None,
            ForRelease3,
            ForRelease3AndStart
        }

        /// <summary>
        /// Its five members, values 0 to 4, need the 3-bit field that RestartInterlock is
        /// serialized into.
        /// </summary>
        public enum RestartInterlockModes
        {
            None,
            Always,
            OnOrRelease1OrRelease3Inactive,
            TopActiveOrRelease1OrRelease3Inactive,
            Release1OrRelease3Inactive
        }

        [SerializationMember(10, 1)]
        public bool UseRelease2 { get; set; }
        [SerializationMember(11, 1)]
        public bool UseRelease3 { get; set; }
        [SerializationMember(12, 1)]
        public OnModeTypes OnMode { get; set; }
        [SerializationMember(13, 2)]
        public OnMutingAtStartupTypes OnMutingAtStartup { get; set; }
        [SerializationMember(14, 3)]
        public RestartInterlockModes RestartInterlock { get; set; }
        [SerializationMember(15, 1)]
        public bool DisableRestartInterlock { get; set; }
        /// <summary>
        /// The widths 1+1+1+2+3+1+1 total 10, and the 6 padding bits round the group up to 16.
        /// </summary>
        [SerializationMember(16, 1)]
        [SerializationMemberPadding(6)]
        public PulseTimes RestartPulseTimeMinimum { get; set; }
        [SerializationMember(17, 16)]
        public ushort MaxStartupMutingTime { get; set; }
        [SerializationMember(18, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }
            set { OutputMask = value; }
        }
    }
}
