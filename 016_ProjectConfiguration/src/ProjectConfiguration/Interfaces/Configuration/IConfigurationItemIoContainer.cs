using System.Collections.Generic;
using MeldaRo.ProjectConfiguration.Target.Hardware;

namespace MeldaRo.ProjectConfiguration.Interfaces.Configuration
{
    /// <summary>
    /// Interface for a configuration item io
    /// </summary>
    public interface IConfigurationItemIoContainer : ICreatedConfigurationItem
    {

        #region Public Properties

        /// <summary>
        /// Gets or sets the bound configuration item hardware module.
        /// </summary>
        /// <value>The configuration item hardware module.</value>
        IConfigurationItemHardware ConfigurationItemHardwareModule { get; set; }

        /// <summary>
        /// If this instance is an io port, this collection stores a list of connected ports in a safety hardware module
        /// </summary>
        /// <value>The hardware port providers.</value>
        IList<IConfigurationItemIo> HardwarePortProviders { get; }

        /// <summary>
        /// Gets the io container.
        /// </summary>
        /// <value>The io container.</value>
        IConfigurationItemIoContainer IoContainer { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is dual channel port.
        /// </summary>
        /// <value><c>true</c> if this instance is dual channel; otherwise, <c>false</c>.</value>
        bool IsDualChannel { get; }

        /// <summary>
        /// Gets a value indicating whether this instance configuration item is a motion input.
        /// </summary>
        /// <value><c>true</c> if this instance is motion input; otherwise, <c>false</c>.</value>
        bool IsMotionInput { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is an input.
        /// </summary>
        /// <value><c>true</c> if this instance is an input; otherwise, <c>false</c>.</value>
        bool IsInput { get; }

        /// <summary>
        /// Gets the number of inputs.
        /// </summary>
        /// <value>The number of inputs.</value>
        int NumberOfInputs { get; }

        /// <summary>
        /// Gets the number of outputs.
        /// </summary>
        /// <value>The number of outputs.</value>
        int NumberOfOutputs { get; }

        #endregion

        /// <summary>
        /// Determines whether this instance can be dropped to the specified module.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can be dropped to the specified module] [the specified module]; otherwise, <c>false</c>.
        /// </returns>
        bool CanBeDroppedToModule(IConfigurationItemHardware module);
    }
}
