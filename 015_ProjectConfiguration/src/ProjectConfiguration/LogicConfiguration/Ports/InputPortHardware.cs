using MeldaRo.ProjectConfiguration.Interfaces.Logic;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.Ports
{
    /// <summary>
    /// The input port of an output element on a logic page (<see cref="OutputLogic"/>): its pin is the one of the element's
    /// factory, set by the element, and it has no tag name of its own.
    /// </summary>
    public class InputPortHardware : InputPort
    {
        public InputPortHardware(IConfigurationItemPortProvider portProvider, bool getsActiveIfConnectedPortIsActive) : base(portProvider, null)
        {
            IsTagNameEditable = false;
            if (getsActiveIfConnectedPortIsActive)
                GetsActiveIfConnectedPortIsActive();
        }
    }
}
