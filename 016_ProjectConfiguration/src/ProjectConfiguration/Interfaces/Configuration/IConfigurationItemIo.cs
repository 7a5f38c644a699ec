using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Logic;

namespace MeldaRo.ProjectConfiguration.Interfaces.Configuration
{
    /// <summary>
    /// Interface provides methods and properties for ConfigurationItemHardware
    /// NOTE: The name of this interface might be a bit confusing because it should only be implemented by the io ports and not all container.
    /// </summary>
    public interface IConfigurationItemIo : IConfigurationItemIoContainer, ILogicItemFactory
    {

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this instance has an error.
        /// </summary>
        /// <value><c>true</c> if this instance has an error; otherwise, <c>false</c>.</value>
        bool HasError { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is dragged.
        /// </summary>
        /// <value><c>true</c> if this instance is dragged; otherwise, <c>false</c>.</value>
        bool IsDragged { get; set; }
        
        /// <summary>
        /// Gets a value indicating whether this instance has used at least on safe input and at least 1 encoder pin.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has safe input and at least 1 encoder connected; otherwise, <c>false</c>.
        /// </value>
        bool IsFastShutOffConnected { get; }

        /// <summary>
        /// Gets or sets the module position of this instance.
        /// </summary>
        /// <value>
        /// The module position.
        /// </value>
        int ModulePosition { get; set; }

        /// <summary>
        /// Enables or disables the write access to the outputs of the hardware module.
        /// </summary>
        /// <value>Enable test output.</value>
        bool UseTestOutput { get; set; }

        #endregion
    }
}
