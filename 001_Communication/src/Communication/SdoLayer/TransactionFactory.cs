/*
 * Picks the transaction class for an SDO container by its command type: Read, Write or WriteRead.
 * Any other type throws ArgumentOutOfRangeException. Each constructor increments the shared
 * transaction ID and builds the request frame.
 */
using System;

using MeldaRo.Communication.Interfaces;
using MeldaRo.ProjectConfiguration.Target.Protocol;

namespace MeldaRo.Communication.SdoLayer
{
    internal static class TransactionFactory
    {
        #region Public Methods and Operators

        public static TransactionBase CreateTransaction(ISdoContainer sdoContainer, SdoLayerData sdoLayerData)
        {
            switch (sdoContainer.CommandType)
            {
                case ProtocolCommandTypes.Read:
                    return new ReadTransaction(sdoContainer, sdoLayerData);
                case ProtocolCommandTypes.Write:
                    return new WriteTransaction(sdoContainer, sdoLayerData);
                case ProtocolCommandTypes.WriteRead:
                    return new WriteReadTransaction(sdoContainer, sdoLayerData);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion
    }
}
