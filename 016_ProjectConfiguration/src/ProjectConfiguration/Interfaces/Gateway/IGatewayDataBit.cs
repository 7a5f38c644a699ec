using MeldaRo.ProjectConfiguration.Interfaces.Configuration;

namespace MeldaRo.ProjectConfiguration.Interfaces.Gateway
{
    /// <summary>
    /// Interface for abstract data bit handling for Inputs and Outputs.
    /// </summary>
    public interface IGatewayDataBit : IConfigurationItem, IIoPinIsActiveViewModel
    {

        #region Public Properties

        /// <summary>
        /// Gets or sets the bit.
        /// </summary>
        /// <value>
        /// The bit.
        /// </value>
        int Bit { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is disabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is disabled; otherwise, <c>false</c>.
        /// </value>
        bool IsDisabled { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        bool IsUsed { get; }

        #endregion

    }
}
