/*
 * Holds the serializable settings of a press cycle control block: mode, release and start
 * behaviour, pulse times, restart interlock, two 16-bit time limits, a cycle count, and the output
 * mask. The properties are numbered 10 to 21. The narrow enum and flag fields are packed into one
 * 16-bit group ahead of the wider values. The output mask is read and written through OutputMask.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class CycleControlConfig : FunctionBlockBase
    {
        public CycleControlConfig()
            : base(FunctionBlockTypes.CycleControl, MaxInputs, MaxOutputs)
        {
            CycleCount = 1;
            // These defaults lie inside the bounds declared below: a cycle count of 1 equals
            // MinCycleCount, 30 is within 0 to 7200, and 30 is within 0 to 500.
            StartupMutingTimeMaximum = 30;
            CycleTimeMonitoring = 30;
        }

        public enum CycleControlModes
        {
            Standard,
            Sweden
        }

        public enum StartFirstCycleTypes
        {
            AfterTopHasBeenReached,
            AfterTheStartOfUpstroke
        }

        /// <summary>
        /// Its three members, values 0 to 2, fit the 2-bit field that Release2 is serialized into.
        /// </summary>
        public enum Release2Types
        {
            R2None,
            EveryStart,
            FirstStart
        }

        public enum StartPositionTypes
        {
            Overall,
            OnTop
        }

        public enum RestartInterlockModes
        {
            None,
            Always,
            ForStopsInDownstrokeAndInTop
        }

        private const uint MaxInputs = 7;
        private const uint MaxOutputs = 7;

        public const byte MaxCycleCount = 8;
        public const byte MinCycleCount = 1;
        public const ushort MaxCycleTimeMonitoring = 500;
        public const ushort MinCycleTimeMonitoring = 0;
        public const ushort MaxStartupMutingTime = 7200;
        public const ushort MinStartupMutingTime = 0;

        [SerializationMember(10, 1)]
        public CycleControlModes Mode { get; set; }
        [SerializationMember(11, 2)]
        public Release2Types Release2 { get; set; }
        [SerializationMember(12, 1)]
        public StartFirstCycleTypes StartFirstCycle { get; set; }
        [SerializationMember(13, 1)]
        public PulseTimes PulseTimeMinimum { get; set; }
        [SerializationMember(14, 1)]
        public StartPositionTypes StartPosition { get; set; }
        [SerializationMember(15, 1)]
        public bool UseFaultPresent { get; set; }
        [SerializationMember(16, 1)]
        public PulseTimes RestartPulseTimeMinimum { get; set; }
        /// <summary>
        /// The widths 1+2+1+1+1+1+1+2 total 10, and the 6 padding bits round the group up to 16.
        /// </summary>
        [SerializationMember(17, 2)]
        [SerializationMemberPadding(6)]
        public RestartInterlockModes RestartInterlock { get; set; }
        [SerializationMember(18, 16)]
        public ushort StartupMutingTimeMaximum { get; set; }
        [SerializationMember(19, 16)]
        public ushort CycleTimeMonitoring { get; set; }
        /// <summary>
        /// The 8-bit count plus 8 padding bits fill 16, which keeps OutMaskForSerialization in a
        /// 16-bit group of its own.
        /// </summary>
        [SerializationMember(20, 8)]
        [SerializationMemberPadding(8)]
        public byte CycleCount { get; set; }

        [SerializationMember(21, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }
            set { OutputMask = value; }
        }
    }
}
