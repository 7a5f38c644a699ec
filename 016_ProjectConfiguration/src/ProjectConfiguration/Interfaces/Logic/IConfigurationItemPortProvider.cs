using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target.Hardware;

namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    /// <summary>
    /// This interface details all methods for a port container
    /// </summary>
    public interface IConfigurationItemPortProvider : ICreatedConfigurationItem, IDraggable
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the input ports.
        /// </summary>
        /// <value>The input ports.</value>
        System.Collections.Generic.IEnumerable<IConfigurationItemInputPort> InputPorts { get; set; }

        /// <summary>
        /// Gets or sets the type of the io.
        /// </summary>
        /// <value>The type of the io.</value>
        IoTypes IoType { get; set; }

        /// <summary>
        /// Gets or sets the output ports.
        /// </summary>
        /// <value>The output ports.</value>
        System.Collections.Generic.IEnumerable<IConfigurationItemOutputPort> OutputPorts { get; set; }

        #endregion

    }
}
