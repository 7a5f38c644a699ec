/*
 * Holds the serializable settings shared by the muting blocks: mode, start and stop conditions,
 * direction detection, a sensor-order check, optional inputs, and four timing fields. This
 * constructor enables the conveyor signal, input C1 and the override input, and selects the Ms100
 * override pulse. Subclass constructors run afterwards and choose the mode. The nested static
 * classes give the range and step of each time value. The input count sent out is read from the
 * enabled pins rather than stored.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public abstract class MutingBase : FunctionBlockBase
    {
        protected MutingBase()
            : base(FunctionBlockTypes.Muting, MaxInputs, MaxOutputs)
        {
            UseConveyerSignal = true;
            UseInputC1 = true;
            UseOverrideInput = true;
            OverridePulseMinimumTimes = MinimumOverridePulseTimes.Ms100;
        }

        /// <summary>
        /// Values start at 1, and 3 is the largest value that fits the 2-bit Mode field.
        /// </summary>
        public enum MutingModes
        {
            Parallel = 0x01,
            Sequential = 0x02,
            Cross = 0x03
        }

        public enum MutingStartConditionTypes
        {
            AllMutingSensorsInactive,
            LastMutingSensorActive
        }

        public enum MutingStopConditionTypes
        {
            LastMutingSensor,
            OperatingSwitchReleased
        }

        public enum SeqAndParMutingStopConditionTypes
        {
            NextToLastMutingSensor,
            OperatingSwitchReleased
        }

        /// <summary>
        /// Each value is the millisecond figure in its name divided by 10, for example Ms350 is 35.
        /// AdditionalMutingTimes follows the same pattern.
        /// </summary>
        public enum MinimumOverridePulseTimes
        {
            Ms100 = 10,
            Ms350 = 35
        }

        public enum DirectionalDetectionTypes
        {
            Inactive,
            Forward,
            Backward
        }

        public static class OverallTimeSeconds
        {
            public const ushort None = 0;
            public const ushort Min = 5;
            public const ushort Max = 3600;
            public const ushort Ticks = 1;
        }

        /// <summary>
        /// Factor and Ticks are 10 here and in DropoutTimeMs, while OverallTimeSeconds has a step
        /// of 1 and no factor.
        /// </summary>
        public static class DiscrepancyTimeMs
        {
            public const ushort None = 0;
            public const ushort Min = 10;
            public const ushort Max = 3000;
            public const ushort Factor = 10;
            public const ushort Ticks = 10;
        }

        /// <summary>
        /// A Max of 1000 does not fit the 8-bit DropoutTime field as is. Divided by the Factor of
        /// 10 it becomes 100, which does fit.
        /// </summary>
        public static class DropoutTimeMs
        {
            public const ushort None = 0;
            public const ushort Min = 10;
            public const ushort Max = 1000;
            public const ushort Factor = 10;
            public const ushort Ticks = 10;
        }

        public enum AdditionalMutingTimes
        {
            Ms0 = 0,
            Ms200 = 20,
            Ms500 = 50,
            Ms1000 = 100
        }

        private const uint MaxInputs = 8;
        private const uint MaxOutputs = 5;

        /// <summary>
        /// Selects the muting mode.
        /// </summary>
        [SerializationMember(10, 2)]
        public MutingModes Mode { get; set; }

        /// <summary>
        /// Start muting condition.
        /// </summary>
        [SerializationMember(11, 1)]
        public MutingStartConditionTypes MutingStartCondition { get; set; }

        /// <summary>
        /// Stop muting condition.
        /// </summary>
        [SerializationMember(12, 1)]
        public MutingStopConditionTypes MutingStopCondition { get; set; }

        [SerializationMember(13, 2)]
        public DirectionalDetectionTypes DirectionalDetection { get; set; }

        /// <summary>
        /// If set, all sensors have to be activated in ascending order one after one.
        /// </summary>
        [SerializationMember(14, 1)]
        public bool CheckSequence { get; set; }

        [SerializationMember(15, 1)]
        public bool UseOverrideInput { get; set; }

        [SerializationMember(16, 1)]
        public bool UseConveyerSignal { get; set; }

        /// <summary>
        /// The widths 2+1+1+2+1+1+1+1 total 10, and the 6 padding bits complete the first 16-bit
        /// group.
        /// </summary>
        [SerializationMember(17, 1)]
        [SerializationMemberPadding(6)]
        public bool UseInputC1 { get; set; }

        [SerializationMember(18, 16)]
        public ushort MutingOverallTime { get; set; }
        
        [SerializationMember(19, 16)]
        public ushort DiscrepancyMonitoringTime { get; set; }

        [SerializationMember(20, 8)]
        public byte DropoutTime { get; set; }

        [SerializationMember(21, 8)]
        public AdditionalMutingTimes AdditionalMutingTime { get; set; }

        [SerializationMember(22, 8)]
        public MinimumOverridePulseTimes OverridePulseMinimumTimes { get; set; }

        /// <summary>
        /// The setter ignores its value, so assigning this property never changes the count. It
        /// always reads HighestEnabledInputPin.
        /// </summary>
        [SerializationMember(23, 8)]
        public uint InputNumberForSerialization
        {
            get { return HighestEnabledInputPin; }
            set { }
        }
    }
}
