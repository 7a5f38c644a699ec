/*
 * Configures an adjustable delay block in switch-on mode. All of its fields, including the four
 * delays, come from AdjustableOnOffDelayBase.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class AdjustableOnDelayConfig : AdjustableOnOffDelayBase
    {
        public AdjustableOnDelayConfig()
        {
            Mode = OnOffDelayModes.SwitchOnDelay;
        }
    }
}
