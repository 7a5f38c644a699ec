/*
 * Presets a dual-channel block as a magnetic switch with a 1500 discrepancy time, within
 * MinTime..MaxTime.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class DualChannelMagneticSwitchConfig : DualChannelBase
    {
        public DualChannelMagneticSwitchConfig()
        {
            DiscrepancyTime = DefaultDiscrepancyTime;
            Mode = DualChannelModes.MagneticSwitch;
        }
        /// <summary>
        /// Unrelated to the base's private constant of the same name, since private constants are
        /// not inherited.
        /// </summary>
        private const ushort DefaultDiscrepancyTime = 1500;
        public const ushort TimeTicks = 10;
        public const ushort MaxTime = 3000;
        public const ushort MinTime = 10;
    }
}
