using MeldaRo.ProjectConfiguration.Interfaces.Configuration;

namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    /// <summary>
    /// Interface that represents an connection between and input and output port
    /// </summary>
    public interface IConfigurationItemConnection : IConfigurationItemLogic
    {
        #region Public Properties

        /// <summary>
        /// Gets the sink port.
        /// </summary>
        /// <value>The sink port.</value>
        IConfigurationItemInputPort SinkPort { get; }
        /// <summary>
        /// Gets the source port.
        /// </summary>
        /// <value>The source port.</value>
        IConfigurationItemOutputPort SourcePort { get; }

        #endregion
    }
}
