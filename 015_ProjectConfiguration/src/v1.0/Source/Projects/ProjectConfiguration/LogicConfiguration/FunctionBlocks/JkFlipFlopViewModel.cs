using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Tools;
namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    /// <summary>
    /// ViewModel for JkFlipFlop
    /// </summary>
    public sealed class JkFlipFlopViewModel : FunctionBlockViewModelBase<JkFlipFlopConfig>
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public JkFlipFlopViewModel()
        {
            AddInput("PortInputJ", enabled: true, originalXamlName: "PortFlipFlopJ");
            AddInput("PortClockInput", enabled: true, originalXamlName: "PortRisingEdge");
            AddInput("PortInputK", enabled: true, originalXamlName: "PortFlipFlopK");
            AddOutput("PortQ", true, "PortFlipFlopQOut", false);
            AddOutput("PortnQ", true, "PortFlipFlopNotQOut", false);
            OnNumberOfIOsChanged();
        }
    }
}
