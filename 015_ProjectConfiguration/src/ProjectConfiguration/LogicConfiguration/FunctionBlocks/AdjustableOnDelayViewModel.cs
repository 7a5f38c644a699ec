/*
 * Specializes the shared adjustable-delay view model for the on-delay block configuration type.
 */
using MeldaRo.Tools;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    public sealed class AdjustableOnDelayViewModel : AdjustableOnOffDelayBaseViewModel<AdjustableOnDelayConfig>
    {
    }
}
