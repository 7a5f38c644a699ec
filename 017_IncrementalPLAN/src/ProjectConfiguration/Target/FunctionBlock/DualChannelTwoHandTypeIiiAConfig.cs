/*
 * Preset for the two-hand type IIIA dual-channel block: equivalent evaluation, and a discrepancy
 * time that the constructor always sets to the fixed value 500.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class DualChannelTwoHandTypeIiiAConfig : DualChannelBase
    {
        public DualChannelTwoHandTypeIiiAConfig()
        {
            DiscrepancyTime = FixedTime;
            Mode = DualChannelModes.TwoHandTypeIiiA;
            EvaluationMode = DualChannelSubModes.Equivalent;
        }

        private const ushort FixedTime = 500;
    }
}
