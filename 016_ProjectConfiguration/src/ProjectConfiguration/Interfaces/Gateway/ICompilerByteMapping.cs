using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target.Logic;

namespace MeldaRo.ProjectConfiguration.Interfaces.Gateway
{
    public interface ICompilerByteMapping : IConfigurationItemTarget
    {
        #region Public Properties

        /// <summary>
        /// Gets the mapping.
        /// </summary>
        /// <value>
        /// The mapping.
        /// </value>
        ByteMap Mapping { get; }

        #endregion
    }
}
