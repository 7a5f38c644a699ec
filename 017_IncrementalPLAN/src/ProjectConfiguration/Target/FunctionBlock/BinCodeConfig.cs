/*
 * Configures a binary-code function block, registered with the base as BinCode with up to 8 inputs
 * and 4 outputs. Mode, highest enabled input pin and output mask are exposed as serialized
 * properties.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class BinCodeConfig : FunctionBlockBase
    {
        public BinCodeConfig() : base(FunctionBlockTypes.BinCode, MaxInputs, MaxOutputs)
        {
        }

        public const uint MaxInputs = 8;
        public const uint MinInputs = 2;
        private const uint MaxOutputs = 4;

        public enum BinCodeModes
        {
            BinCodeOneOutOfN,
            MostSignificant,
            MostSignificantWithInput1Dominant
        }

        [SerializationMember(10, 8)]
        public BinCodeModes Mode { get; set; }
        [SerializationMember(11, 8)]
        public uint InputNumberForSerialization
        {
            get { return HighestEnabledInputPin; }
            // Writes are discarded, so reads always report HighestEnabledInputPin, whatever was
            // loaded.
            set { }
        }
        [SerializationMember(12, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }
            // Forwards to the base OutputMask, so serializing and editing share one value.
            set { OutputMask = value; }
        }
    }
}
