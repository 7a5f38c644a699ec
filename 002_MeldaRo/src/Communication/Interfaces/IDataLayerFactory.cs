namespace MeldaRo.Communication.Interfaces
{
    /// <summary>Erzeugt Kommunikationskanäle für die Datenebene.</summary>
    public interface IDataLayerFactory
    {
        /// <summary>Erzeugt einen Kommunikationskanal für die Datenebene.</summary>
        /// <param name="station">Kommunikationsdaten.</param>
        /// <returns>Liefert ein Interface für die Datenebene. Falls dies fehlschlägt, wird NULL zurückgegeben.</returns>
        IDataLayerCommand CreateDataLayer(StationCommunicationInfo station);
    }
}
