/*
 * Configures an adjustable off-delay block: it reuses everything from AdjustableOnOffDelayBase and
 * only sets the inherited Mode to SwitchOffDelay at construction.
 */
using static MeldaRo.ProjectConfiguration.Target.FunctionBlock.FunctionBlock;
namespace MeldaRo.ProjectConfiguration.Target.FunctionBlock
{
    #region Usings

    #endregion

    public class AdjustableOffDelayConfig : AdjustableOnOffDelayBase
    {
        #region Constructors

        public AdjustableOffDelayConfig()
        {
            Mode = OnOffDelayModes.SwitchOffDelay;
        }

        #endregion
    }
}
