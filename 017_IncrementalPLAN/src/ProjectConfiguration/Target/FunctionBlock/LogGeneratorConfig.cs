using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class LogGeneratorConfig : FunctionBlockBase
    {
        public LogGeneratorConfig() : base(FunctionBlockTypes.LogGenerator, MaxInputsOutputs, MaxInputsOutputs)
        {
            // One log-message byte per input/output pair, each preset to 255.
            LogMessages = ArrayUtil.CreateArray<byte>(MaxInputsOutputs, () => 255);
        }

        #region Constants

        /// <summary>
        /// MinInputsOutputs to MaxInputsOutputs gives 1 to 8 pairs.
        /// </summary>
        public const uint MaxInputsOutputs = 8; // the number of inputs have to be equal to the number of outputs so the number of inputs is specified with the outputs

        public const uint MinInputsOutputs = 1;

        #endregion

        /// <summary>
        /// The setter ignores writes. The serialized value is always HighestEnabledInputPin, padded
        /// from 8 to 16 bits.
        /// </summary>
        [SerializationMember(11, 8)]
        [SerializationMemberPadding(8, PaddingTypes.Right)]
        public uint InputNumberForSerialization
        {
            get { return HighestEnabledInputPin; }

            set { }
        }

        [SerializationMember(10, 8)]
        public byte[] LogMessages { get; set; }

        [SerializationMember(12, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }

            set { OutputMask = value; }
        }
    }
}
