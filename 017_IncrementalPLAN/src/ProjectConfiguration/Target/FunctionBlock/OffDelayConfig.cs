/*
 * Configures an off-delay block by setting Mode, inherited from OnOffDelayBase, to SwitchOffDelay;
 * everything else comes from that base.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class OffDelayConfig : OnOffDelayBase
    {
        #region Constructors

        public OffDelayConfig()
        {
            Mode = OnOffDelayModes.SwitchOffDelay;
        }

        #endregion
    }
}
