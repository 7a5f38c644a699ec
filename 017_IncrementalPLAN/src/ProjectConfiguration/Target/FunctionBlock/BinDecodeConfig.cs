/*
 * Holds a binary-decode block's configuration, registered with the base as BinDecode with up to 5
 * inputs and 8 outputs. Mode and decode range are stored values, while the input count and output
 * mask are views of base-class state.
 */
using System;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class BinDecodeConfig : FunctionBlockBase
    {
        public BinDecodeConfig() : base(FunctionBlockTypes.BinDecode, MaxInputs, MaxOutputs)
        {
        }

        public const uint MaxInputs = 5;
        public const uint MinInputs = 1;
        private const uint MaxOutputs = 8;

        public enum DecodeRanges
        {
            Range07,
            Range815,
            Range1623,
            Range2431
        }

        public enum BinDecodeModes
        {
            OneOutOfN,
            Priority
        }

        [SerializationMember(10, 8)]
        public BinDecodeModes Mode { get; set; }
        [SerializationMember(11, 8)]
        public DecodeRanges Range { get; set; }
        [SerializationMember(12, 8)]
        [SerializationMemberPadding(8)]
        public uint InputNumberForSerialization
        {
            get { return HighestEnabledInputPin; }
            // Empty setter: a loaded value is dropped, and reads keep reporting
            // HighestEnabledInputPin.
            set { }
        }
        [SerializationMember(13, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }
            // Reads and writes go straight to the base OutputMask, so there is no separate copy to
            // keep in sync.
            set { OutputMask = value; }
        }
    }
}
