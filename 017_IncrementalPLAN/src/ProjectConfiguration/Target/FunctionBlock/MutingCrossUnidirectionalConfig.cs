/*
 * Muting configuration preset to cross mode, with every other setting left at the MutingBase
 * defaults.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class MutingCrossUnidirectionalConfig : MutingBase
    {
        public MutingCrossUnidirectionalConfig()
        {
            Mode = MutingModes.Cross;          
        }
    }
}
