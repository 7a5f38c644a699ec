/*
 * Holds the serializable settings of an automatic press block: three option flags, a restart pulse
 * time, a restart-interlock flag, and the output mask, which is forwarded to OutputMask. The
 * constructor only registers 7 inputs and 2 outputs, so every flag starts false.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class PressAutomaticConfig : FunctionBlockBase
    {
        public PressAutomaticConfig()
            : base(FunctionBlockTypes.PressAutomatic, MaxInputs, MaxOutputs)
        {
        }

        private const uint MaxInputs = 7;
        private const uint MaxOutputs = 2;

        [SerializationMember(10, 1)]
        public bool UseRelease2 { get; set; }
        [SerializationMember(11, 1)]
        public bool UseInputStartup { get; set; }
        [SerializationMember(12, 1)]
        public bool UseStopRequest { get; set; }
        [SerializationMember(13, 1)]
        public PulseTimes RestartPulseTimeMinimum { get; set; }
        /// <summary>
        /// The widths 1+1+1+1+2 and the 10 padding bits add up to 16.
        /// </summary>
        [SerializationMember(14, 2)]
        [SerializationMemberPadding(10)]
        public bool UseRestartInterlockAfterStop { get; set; }

        [SerializationMember(15, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }
            set { OutputMask = value; }
        }
    }
}
