/*
 * Holds the serializable settings of a universal press contact monitor block: option flags, a
 * bottom-dead-centre signal count, a restart pulse time, and the output mask, which is read and
 * written through OutputMask. The constructor turns on three of the flags. The block allows up to
 * 6 inputs and 7 outputs.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class ContactMonitorUniversalPressConfig : FunctionBlockBase
    {
        public ContactMonitorUniversalPressConfig()
            : base(FunctionBlockTypes.ContactMonitorUniversalPress, MaxInputs, MaxOutputs)
        {
            UseDisableMonitoring = true;
            UseBottomDeadCenter = true;
            UseStopContactCenter = true;
        }

        public const uint MinInputs = 1;
        private const uint MaxInputs = 6;
        public const uint MinOutputs = 5;
        private const uint MaxOutputs = 7;

        /// <summary>
        /// Stored in a 1-bit field, so only the values 0 and 1 fit.
        /// </summary>
        public enum SignalsPerCycle
        {
            ZeroToTwo = 0,
            One = 1
        }

        [SerializationMember(10, 1)]
        public bool UseStopContactCenter { get; set; }
        [SerializationMember(11, 1)]
        public bool UseRestartInput { get; set; }
        [SerializationMember(12, 1)]
        public bool UseDisableMonitoring { get; set; }
        [SerializationMember(13, 1)]
        public bool UseBottomDeadCenter { get; set; }
        [SerializationMember(14, 1)]
        public SignalsPerCycle BdcSignalsPerCycle { get; set; }
        [SerializationMember(15, 1)]
        public bool UseFaultPresent { get; set; }
        /// <summary>
        /// Seven 1-bit fields plus 9 padding bits add up to 16 ahead of the 16-bit mask.
        /// </summary>
        [SerializationMember(16, 1)]
        [SerializationMemberPadding(9)]
        public PulseTimes RestartPulseTimeMinimum { get; set; }
        [SerializationMember(17, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }
            set { OutputMask = value; }
        }
    }
}
