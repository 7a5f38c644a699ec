namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    /// <summary>
    /// Interface that groups multiple ports into a group
    /// </summary>
    public interface IConfigurationItemGroup : IConfigurationItemPortProvider
    {

        #region Public Properties

        /// <summary>
        /// Gets the custom function block port.
        /// </summary>
        /// <value>The custom function block port.</value>
        IConfigurationItemPort CustomFunctionBlockPort { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is safe port.
        /// Default is null.
        /// </summary>
        /// <value><c>true</c> if this instance is safe port; otherwise, <c>false</c>.</value>
        bool? IsSafePort { get; set; }
        IConfigurationItemPort ConfigurationItemPort { get; }
        #endregion
    }
}
