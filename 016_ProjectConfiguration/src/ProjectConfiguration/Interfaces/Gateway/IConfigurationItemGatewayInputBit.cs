namespace MeldaRo.ProjectConfiguration.Interfaces.Gateway
{
    public interface IConfigurationItemGatewayInputBit
    {
        #region Public Properties

        /// <summary>
        /// Gets the data bit.
        /// </summary>
        /// <value>
        /// The data bit that is associated with this item.
        /// </value>
        ICustomDataBit DataBit { get; }

        #endregion
    }
}
