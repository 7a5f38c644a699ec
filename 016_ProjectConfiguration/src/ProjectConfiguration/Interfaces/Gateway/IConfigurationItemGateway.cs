using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target.Gateway;

namespace MeldaRo.ProjectConfiguration.Interfaces.Gateway
{
    /// <summary>
    /// Interface for a gateway hardware item.
    /// </summary>
    public interface IConfigurationItemGateway : IConfigurationItemHardware, IConfigurationItemTarget, IGatewayConfig
    {
        #region Public Properties

        /// <summary>
        /// Gets the inputs.
        /// </summary>
        /// <value>
        /// The inputs.
        /// </value>
        IGatewayDataBlocks Inputs { get; }

        /// <summary>
        /// Gets the ouputs.
        /// </summary>
        /// <value>
        /// The ouputs.
        /// </value>
        IGatewayDataBlocks Outputs { get; }

        #endregion
    }
}
