/*
 * Defines a flip-flop block with a fixed port set: set and reset inputs and the PortQ and PortnQ
 * outputs. It has no configurable settings and no variable port count.
 */
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    public sealed class RsFlipFlopViewModel : FunctionBlockViewModelBase<RsFlipFlopConfig>
    {
        public RsFlipFlopViewModel()
        {
            AddInput("PortSet", true, "PortFlipFlopSet", true); 
            AddInput("PortReset", true, "PortFlipFlopReset", true); 
            AddOutput("PortQ", true, "PortFlipFlopQOut", false);
            AddOutput("PortnQ", true, "PortFlipFlopNotQOut", false);
            OnNumberOfIOsChanged();
        }
    }
}
