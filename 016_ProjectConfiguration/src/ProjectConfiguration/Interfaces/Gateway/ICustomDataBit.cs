using MeldaRo.ProjectConfiguration.Interfaces.Configuration;

namespace MeldaRo.ProjectConfiguration.Interfaces.Gateway
{
    /// <summary>
    /// Interface for a input / output container bit that is used for a custom gateway io.
    /// </summary>
    public interface ICustomDataBit : IGatewayDataBit, ILogicItemFactory
    {
        #region Public Properties

        /// <summary>
        /// Gets the data byte this bit is associated with.
        /// </summary>
        /// <value>
        /// The data byte.
        /// </value>
        IGatewayDataByte DataByte { get; }


        #endregion
    }
}
