using System;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    /// <summary>
    /// Details properties for a config item port
    /// </summary>
    public interface IConfigurationItemPort : IConfigurationItemLogic, IIoPinIsActiveViewModel
    {
        #region Public Properties

        /// <summary>
        /// Gets the configuration item ports.
        /// </summary>
        /// <remarks>
        /// This collection holds the entire accumulated Pin list that get connected to this IConfigurationItemPort instance.
        /// Only used when creating a ConfigurationItemGroup. See FunctionBlockAND.InitializePorts.
        /// </remarks>
        /// <value>The configuration item ports.</value>
        ICollectionChanged<IConfigurationItemPort> ConfigurationItemPorts { get; }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>The index.</value>
        uint Index { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is forced.
        /// </summary>
        /// <value><c>true</c> if this instance is forced; otherwise, <c>false</c>.</value>
        bool IsForced { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is inverted.
        /// </summary>
        /// <value><c>true</c> if this instance is inverted; otherwise, <c>false</c>.</value>
        bool IsInverted { get; set; }

        /// <summary>
        /// Gets the count of connections that connect to this instance.
        /// </summary>
        /// <value>The number of connections.</value>
        int NumberOfConnections { get; }

        /// <summary>
        /// Gets the port provider.
        /// </summary>
        /// <value>The port provider.</value>
        IConfigurationItemPortProvider PortProvider { get; }

        #endregion


    }
}
