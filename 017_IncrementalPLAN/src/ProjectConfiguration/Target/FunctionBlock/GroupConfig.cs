/*
 * Function block of type Empty with eight inputs and eight outputs; OutMaskForSerialization hands
 * reads and writes straight to OutputMask so the mask is serialized.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class GroupConfig : FunctionBlockBase
    {
        private const uint MaxInputsOutputs = 8;

        public GroupConfig() : //set fixed max inputs
            base(FunctionBlockTypes.Empty, MaxInputsOutputs, MaxInputsOutputs)
        {
        }

        [SerializationMember(10, 16)]
        public uint OutMaskForSerialization
        {
            get { return OutputMask; }
            set { OutputMask = value; }
        }
    }
}
