using System.Collections.Generic;

namespace MeldaRo.ProjectConfiguration.Interfaces.Gateway
{
    public interface IGatewayDataBlocks
    {
        #region Public Properties

        /// <summary>
        /// Gets the data bytes.
        /// </summary>
        /// <value>The data bytes.</value>
        IList<IGatewayDataByte> DataBytes { get; }

        #endregion
    }
}
