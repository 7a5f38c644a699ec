/*
 * Builds the restart block's ports in index order: a restart input, then the ports AddCommonIo
 * adds, then a restart-needed output. It has no settings of its own.
 */
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using RestartConfig = MeldaRo.ProjectConfiguration.Target.FunctionBlock.RestartConfig;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    public sealed class RestartViewModel : RestartBaseViewModel<RestartConfig>
    {
        public RestartViewModel()
        {

            AddInput("PortRestartInput", true, "PortRisingFallingEdge", true);
            AddCommonIo();
            AddOutput("PortRestartNeeded", true, "PortDisplay", true);
            OnNumberOfIOsChanged();
        }
    }
}
