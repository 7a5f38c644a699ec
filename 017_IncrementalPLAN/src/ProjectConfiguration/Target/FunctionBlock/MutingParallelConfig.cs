/*
 * Muting configuration preset to parallel mode, leaving the other settings at the MutingBase
 * defaults.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class MutingParallelConfig : MutingBase
    {
        public MutingParallelConfig()
        {
            Mode = MutingModes.Parallel;          
        }
    }
}
