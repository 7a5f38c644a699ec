/*
 * Holds the serializable settings of a press setup block: release-2 and single-stroke flags, a
 * restart pulse time, a restart-interlock mode, and the output mask. No defaults are set, so every
 * field starts at its type's default value.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class PressSetupConfig : FunctionBlockBase
    {
        public PressSetupConfig()
            : base(FunctionBlockTypes.PressSetup, MaxInputs, MaxOutputs)
        {
        }

        private const uint MaxInputs = 5;
        private const uint MaxOutputs = 3;

        /// <summary>
        /// Its four members, values 0 to 3, exactly fill the 2-bit RestartInterlock field.
        /// </summary>
        public enum RestartInterlockModes
        {
            None,
            Always,
            OnOrRelease1Active,
            TopActiveOrRelease1Inactive
        }

        [SerializationMember(10, 1)]
        public bool UseRelease2 { get; set; }
        [SerializationMember(11, 1)]
        public bool UseSingleStroke { get; set; }
        [SerializationMember(12, 1)]
        public PulseTimes RestartPulseTimeMinimum { get; set; }
        /// <summary>
        /// The widths 1+1+1+2 plus 11 padding add up to 16.
        /// </summary>
        [SerializationMember(13, 2)]
        [SerializationMemberPadding(11)]
        public RestartInterlockModes RestartInterlock { get; set; }
        [SerializationMember(14, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }
            set { OutputMask = value; }
        }
    }
}
