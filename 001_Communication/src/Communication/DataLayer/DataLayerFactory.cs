/*
 * Creates a DataLayerStream for a station; the stream stays unopened until its Open method is
 * called.
 */
using MeldaRo.Communication.Interfaces;

namespace MeldaRo.Communication.DataLayer
{
    internal sealed class DataLayerFactory : IDataLayerFactory
    {
        #region Public Methods and Operators

        public IDataLayerCommand CreateDataLayer(StationCommunicationInfo station)
        {
            return new DataLayerStream(station);
        }

        #endregion
    }
}
