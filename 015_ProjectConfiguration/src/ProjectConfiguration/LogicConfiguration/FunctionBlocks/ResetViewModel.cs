/*
 * Builds the reset block's ports in index order: a reset input, then the ports AddCommonIo adds,
 * then a reset-needed output.
 */
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using ResetConfig = MeldaRo.ProjectConfiguration.Target.FunctionBlock.ResetConfig;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    public sealed class ResetViewModel : RestartBaseViewModel<ResetConfig>
    {
        public ResetViewModel()
        {
            AddInput("PortResetInput", true, "PortRisingFallingEdge", true);
            AddCommonIo();
            AddOutput("PortResetNeeded", true, "PortDisplay", true);
            OnNumberOfIOsChanged();
        }
    }
}
