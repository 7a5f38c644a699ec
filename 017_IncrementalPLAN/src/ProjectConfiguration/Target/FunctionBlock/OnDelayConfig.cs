/*
 * Delay block configuration whose constructor selects switch-on mode. All settings come from
 * OnOffDelayBase.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
using MeldaRo.Tools.Safe.Serialization;

namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    public class OnDelayConfig : OnOffDelayBase
    {
        public OnDelayConfig()
        {
            Mode = OnOffDelayModes.SwitchOnDelay;
        }
    }
}
