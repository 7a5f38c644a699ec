using MeldaRo.ProjectConfiguration.Interfaces.Logic;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.Ports
{
    /// <summary>
    /// The output port of an input element on a logic page (<see cref="InputLogic"/>): its pin is the one of the element's
    /// factory, set by the element, and it has no tag name of its own.
    /// </summary>
    public class OutputPortHardware : OutputPort
    {
        public OutputPortHardware(IConfigurationItemPortProvider portProvider, bool getsActiveIfConnectedPortIsActive) : base(portProvider, null)
        {
            IsTagNameEditable = false;
            if (getsActiveIfConnectedPortIsActive)
                GetsActiveIfConnectedPortIsActive();
        }
    }
}
