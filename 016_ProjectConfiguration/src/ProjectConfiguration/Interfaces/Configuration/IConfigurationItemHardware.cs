namespace MeldaRo.ProjectConfiguration.Interfaces.Configuration
{
    /// <summary>
    /// Interface for a configuration item hardware
    /// </summary>
    public interface IConfigurationItemHardware : IDraggable, ICreatedConfigurationItem
    {
        #region Public Properties

        /// <summary>
        /// This identifier is used to query available hardware items in the ObjectFactory loaded plugins
        /// </summary>
        /// <value>The hardware module id.</value>
        int HardwareModuleId { get; set; }

        #endregion

        bool IsSafe();
    }
}
