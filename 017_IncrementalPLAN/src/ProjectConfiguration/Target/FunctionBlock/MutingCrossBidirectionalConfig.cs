/*
 * Muting configuration preset to cross mode. All other settings keep the MutingBase defaults.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class MutingCrossBidirectionalConfig : MutingBase
    {
        public MutingCrossBidirectionalConfig()
        {
            Mode = MutingModes.Cross;
        }
    }
}
