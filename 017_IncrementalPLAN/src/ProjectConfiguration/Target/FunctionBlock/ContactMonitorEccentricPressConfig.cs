/*
 * Holds the serializable settings of an eccentric press contact monitor block: four option flags,
 * a restart pulse time, and the output mask, which is forwarded to OutputMask in both directions.
 * The block is registered with up to 6 inputs and 7 outputs. Only UseDisableMonitoring starts out
 * true.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class ContactMonitorEccentricPressConfig : FunctionBlockBase
    {
        public ContactMonitorEccentricPressConfig()
            : base(FunctionBlockTypes.ContactMonitorEccentricPress, MaxInputs, MaxOutputs)
        {
            UseDisableMonitoring = true;
        }

        private const uint MaxInputs = 6;
        public const uint MinInputs = 3;
        private const uint MaxOutputs = 7;
        public const uint MinOutputs = 6;

        [SerializationMember(10, 1)]
        public bool UseDynamicContact { get; set; }
        [SerializationMember(11, 1)]
        public bool UseRestartInput { get; set; }
        [SerializationMember(12, 1)]
        public bool UseDisableMonitoring { get; set; }
        [SerializationMember(13, 1)]
        public bool UseFaultPresent { get; set; }
        /// <summary>
        /// The widths 1+1+1+1+1 plus 11 padding add up to 16. A flag added to this group must take
        /// its width out of the padding.
        /// </summary>
        [SerializationMember(14, 1)]
        [SerializationMemberPadding(11)]
        public PulseTimes RestartPulseTimeMinimum { get; set; }
        [SerializationMember(15, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }
            set { OutputMask = value; }
        }
    }
}
