/*
 * Shared configuration for dual-channel blocks with 2 inputs and 3 outputs. The base constructor
 * sets the evaluation-mode and discrepancy-time defaults. Each subclass constructor runs
 * afterwards, chooses Mode, and may overwrite those defaults.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public abstract class DualChannelBase : FunctionBlockBase
    {
        protected DualChannelBase()
            : base(FunctionBlockTypes.DualChannel, NumInputs, NumOutputs)
        {
            EvaluationMode = DualChannelSubModes.Equivalent;
            // 3000 stays unless a subclass replaces it, as the light-curtain (500) and
            // magnetic-switch (1500) configs do.
            DiscrepancyTime = DefaultDiscrepancyTime;
        }

        public enum DualChannelModes
        {
            /// <summary>
            /// Values start at 1, so an unassigned Mode (0) matches no member; subclasses assign
            /// it.
            /// </summary>
            EmergencyStop = 1,
            MagneticSwitch = 2,
            LightCurtain = 3,
            TwoHandTypeIiiA = 4
        }

        public enum DualChannelSubModes
        {
            Equivalent = 1,
            Complementary = 2

        }

        private const ushort DefaultDiscrepancyTime = 3000;
        private const uint NumInputs = 2;
        private const uint NumOutputs = 3;

        [SerializationMember(11, 2)]
        public DualChannelSubModes EvaluationMode { get; set; }
        [SerializationMember(12, 1)]
        [SerializationMemberPadding(5)]
        public bool SwitchOnLock { get; set; }
        [SerializationMember(10, 8)]
        public DualChannelModes Mode { get; set; }
        [SerializationMember(13, 16)]
        public ushort DiscrepancyTime { get; set; }
        [SerializationMember(14, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }
            set { OutputMask = value; }
        }
    }
}
