/*
 * Muting configuration in sequential mode that also turns on the ascending sensor-order check by
 * default.
 */
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class MutingSequentialConfig : MutingBase
    {
        public MutingSequentialConfig()
        {
            Mode = MutingModes.Sequential;
            CheckSequence = true;
        }
    }
}
