using System.Windows;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.Ports
{
    /// <summary>
    /// The label of an <see cref="OutputPort"/>: by default above the line that goes out to the right.
    /// </summary>
    public class OutputPortAdorner : PortAdorner
    {
        public OutputPortAdorner(OutputPort port) : base(port)
        {
        }

        protected override Vector DefaultOffset
        {
            get { return new Vector(5, -PortBase.ControlHeight); }
        }
    }
}
