using System.Windows;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.Ports
{
    /// <summary>
    /// The label of an <see cref="InputPort"/>: by default above the line that comes in from the left.
    /// </summary>
    public class InputPortAdorner : PortAdorner
    {
        public InputPortAdorner(InputPort port) : base(port)
        {
        }

        protected override Vector DefaultOffset
        {
            get { return new Vector(-PortBase.ControlWidth, -PortBase.ControlHeight); }
        }
    }
}
