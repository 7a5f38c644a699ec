/*
 * Presets a dual-channel block as a light curtain, with discrepancy time at its 500 maximum and
 * equivalent evaluation.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class DualChannelLightCurtainConfig : DualChannelBase
    {
        public DualChannelLightCurtainConfig()
        {
            Mode = DualChannelModes.LightCurtain;           
            DiscrepancyTime = MaxTime;
            // Same value the base constructor already set.
            EvaluationMode = DualChannelSubModes.Equivalent;
        }

        public const ushort TimeTicks = 10;
        public const ushort MaxTime = 500;
        public const ushort MinTime = 0;
    }
}
