using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.Ports
{
    /// <summary>
    /// An input of a port provider on a logic page: the sink of a connection, it takes the signal of one output.
    /// </summary>
    public class InputPort : PortBase, IConfigurationItemInputPort
    {
        public InputPort(IConfigurationItemPortProvider portProvider, IoPin ioPin) : base(portProvider, ioPin)
        {
            Adorner = new InputPortAdorner(this);
        }

        public override bool CanAddConnection
        {
            get { return NumberOfConnections == 0; }
        }

        public override bool IsInput
        {
            get { return true; }
        }
    }
}
