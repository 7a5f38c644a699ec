using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.Interfaces.Configuration
{
    /// <summary>
    /// Provides methods that are used to create connections between exiting configuration items and to modify their references.
    /// </summary>
    public interface ILogicItemFactory : ICreatedConfigurationItem, IRepositoryItem, IIoPinIsActiveViewModel
    {
        #region Public Properties

        /// <summary>
        /// Gets the a list of all connected configuration logic items.
        /// </summary>
        /// <value>The logic item controls.</value>
        ICollectionChanged<IConfigurationItemPortProvider> ConfigurationItemPortProviders { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is forced on or off.
        /// </summary> 
        /// <value><c>true</c> if this instance is forced; otherwise, <c>false</c>.</value>
        bool IsForced { get; set; }

        /// <summary>
        /// Gets the number of port providers.
        /// </summary>
        /// <value>The number of logic item controls.</value>
        int NumberOfPortProviders { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is in logic and can not be removed.
        /// </summary>
        /// <value><c>true</c> if this instance is used; otherwise, <c>false</c>.</value>
        bool Used { get; }


        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the configuration item logic.
        /// </summary>
        /// <param name="child">The child.</param>
        void AddConfigurationItemLogic(IConfigurationItemPortProvider child);

        /// <summary>
        /// Removes the configuration item logic.
        /// </summary>
        /// <param name="child">The child.</param>
        void RemoveConfigurationItemLogic(IConfigurationItemPortProvider child);

        /// <summary>
        /// Removes all configuration items on the currently active logic pages.
        /// </summary>
        void RemoveConfigurationItemOnAllLogicPages();

        #endregion
    }
}
