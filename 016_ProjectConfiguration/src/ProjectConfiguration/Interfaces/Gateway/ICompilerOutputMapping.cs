using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.Target.Logic;

namespace MeldaRo.ProjectConfiguration.Interfaces.Gateway
{
    public interface ICompilerOutputMapping : IConfigurationItemTarget
    {
        #region Public Properties

        /// <summary>
        /// Gets the mapping.
        /// </summary>
        /// <value>
        /// The mapping.
        /// </value>
        OutMap Mapping { get; }

        /// <summary>
        /// Gets the sink.
        /// </summary>
        /// <value>
        /// The sink.
        /// </value>
        IConfigurationItemInputPort Sink { get; }

        /// <summary>
        /// Gets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        IConfigurationItemOutputPort Source { get; }

        #endregion
    }
}
