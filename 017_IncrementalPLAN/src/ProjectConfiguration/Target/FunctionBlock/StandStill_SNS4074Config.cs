/*
 * Configuration of the standstill function block with four inputs and eight outputs. The constants
 * define frequency limits 10 and 9900, muting time limits 1 and 7200, and 0 as
 * DeactivateMutingTime; none is checked in this class. The constructor sets defaults, while Mode
 * and both debounce times keep their first enum values, A1A2 and Ms100.
 */
using MeldaRo.ProjectConfiguration.Target.FunctionBlock.Motion;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class StandStill_SNS4074Config : FunctionBlockBase
    {
        private const uint MaxInputs = 4;
        private const uint MaxOutputs = 8;

        public enum ModeType
        {
            A1A2,
            B1,
            B2,
            B3,
            C1,
            C2,
            D1,
            D2
        }

        public enum DebounceTimeType
        {
            Ms100,
            Ms350
        }

        public const ushort MaxStandstillFreq = 9900;
        public const ushort MinStandstillFreq = 10;
        /// <summary>
        /// Evaluates to 9, one below MinStandstillFreq; the int constant expression fits a ushort,
        /// so no cast is needed.
        /// </summary>
        public const ushort MinFminFreq = MinStandstillFreq - 1;
        public const ushort MaxMutingTime = 7200;
        public const ushort MinMutingTime = 1;
        public const ushort DeactivateMutingTime = 0;
        public const ushort DefaultMutingTime = 1;

        public StandStill_SNS4074Config() : //set max. number of Inputs
            base(FunctionBlockTypes.StandStill_SNS4074, MaxInputs, MaxOutputs)
        {
            //Set default values
            MinFrequency = MinStandstillFreq;
            // Both frequency bounds start at 10, so the default range is a single value.
            MaxFrequency = MinStandstillFreq;
            BypassOrMuteMode = MotionConfigTypes.BypassOrMuteType.NoMuteOrBypass;
            RestartMode = MotionConfigTypes.RestartType.Auto;
            ResetEnabled = false;
            // Starts at 1, the same as MinMutingTime, not the deactivating value 0.
            MutingTime = DefaultMutingTime;
        }

        [SerializationMember(10, 4)] public ModeType Mode { get; set; }
        [SerializationMember(11, 2)] public MotionConfigTypes.RestartType RestartMode { get; set; }
        [SerializationMember(12, 2)] public MotionConfigTypes.BypassOrMuteType BypassOrMuteMode { get; set; }
        [SerializationMember(13, 1)] public DebounceTimeType DebounceTimeRestart { get; set; }
        [SerializationMember(14, 1)] public DebounceTimeType DebounceTimeReset { get; set; }
        [SerializationMember(15, 1)] [SerializationMemberPadding(5)] public bool ResetEnabled { get; set; }
        [SerializationMember(16, 16)] public ushort MinFrequency { get; set; }
        [SerializationMember(17, 16)] public ushort MaxFrequency { get; set; }
        [SerializationMember(18, 16)] public ushort MutingTime { get; set; }

        [SerializationMember(19, 16)]
        public uint OutMaskForSerialization
        {
            // Passes straight through to OutputMask from FunctionBlockBase, so the serializer
            // reads and writes that same mask.
            get { return OutputMask; }
            set { OutputMask = value; }
        }
    }
}
