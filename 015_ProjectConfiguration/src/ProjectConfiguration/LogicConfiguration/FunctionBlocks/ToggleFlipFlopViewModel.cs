/*
 * View model for the toggle flip-flop block. Its constructor creates a toggle input, a reset input
 * and the Q and inverted-Q outputs, each with a second name string, then calls
 * OnNumberOfIOsChanged once all four ports exist.
 */
#region Using Directives

using MeldaRo.Communication.Interfaces;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.Serialization;
using MeldaRo.Tools;

#endregion

// ReSharper disable once CheckNamespace
namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
    #region ToggleFlipFlopViewModel

    /// <summary>
    /// <see cref="FunctionBlockViewModelBase{T}"/> for Toggle FlipFlop function block
    /// </summary>
    public sealed class ToggleFlipFlopViewModel : FunctionBlockViewModelBase<ToggleFlipFlopConfig>
    {

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleFlipFlopViewModel"/> class.
        /// </summary>
        public ToggleFlipFlopViewModel()
        {

            AddInput("PortToggle", true, "PortFlipFlopT");
            AddInput("PortReset", true, "PortFlipFlopReset");

            // Both outputs are created with isInvertible set to false, since Q and its inverse
            // already exist as separate ports.
            AddOutput("PortQ", true, "PortFlipFlopQOut", isInvertible: false);
            AddOutput("PortnQ", true, "PortFlipFlopNotQOut", isInvertible: false);
            OnNumberOfIOsChanged();
        }

        #endregion
    }


    #endregion
}
