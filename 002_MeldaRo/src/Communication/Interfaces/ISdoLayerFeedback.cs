namespace MeldaRo.Communication.Interfaces
{
    using MeldaRo.Tools;

    /// <summary>Feedback vom Ethernet Layer.</summary>
    public interface ISdoLayerFeedback
    {
        /// <summary>Reports an error.</summary>
        /// <param name="error">Der generische Fehlerschlüssel.</param>
        void OnErrorOccured(ErrorTypes error);

        /// <summary>Reports an SDO.</summary>
        /// <param name="sdoContainer">Container-Objekt für ein empfangenes SDO.</param>
        void OnSdoReceived(ISdoContainer sdoContainer);
    }
}
