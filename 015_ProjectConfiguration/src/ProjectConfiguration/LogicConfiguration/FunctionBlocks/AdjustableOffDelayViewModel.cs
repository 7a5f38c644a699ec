/*
 * Specializes the shared adjustable-delay view model for the off-delay block configuration type.
 */
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    public sealed class AdjustableOffDelayViewModel : AdjustableOnOffDelayBaseViewModel<AdjustableOffDelayConfig>
    {
    }
}
