/*
 * Declares the ports of a flip-flop block with no parameters. It has three enabled inputs (J, a
 * clock input with a rising-edge icon, and K) and two enabled outputs (Q and its inverse).
 */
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
            AddInput("PortInputJ", isEnabled: true, icon: "PortFlipFlopJ");
            AddInput("PortClockInput", isEnabled: true, icon: "PortRisingEdge");
            AddInput("PortInputK", isEnabled: true, icon: "PortFlipFlopK");
            AddOutput("PortQ", true, "PortFlipFlopQOut", false);
            AddOutput("PortnQ", true, "PortFlipFlopNotQOut", false);
            // Called once, after the last port is added.
            OnNumberOfIOsChanged();
        }
    }
}
