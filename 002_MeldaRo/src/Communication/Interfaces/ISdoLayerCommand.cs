namespace MeldaRo.Communication.Interfaces
{
    /// <summary>Definiert den Up-Layer Ethernet.</summary>
    public interface ISdoLayerCommand
    {
        /// <summary>Schließt den Kommunikationskanal wieder und gibt alle Ressourcen frei.</summary>
        void Close();

        /// <summary>Startet den Protokollkanal neu.</summary>
        void Restart();

        /// <summary>Sendet eine SDO.</summary>
        /// <param name="sdoContainer">Das Container-Objekt für das Ethernet-Telegramm und das enthaltene SDO-Objekt.</param>
        /// <returns>Liefert Wahr, falls die SDO gesendet werden konnte.</returns>
        bool SendSdo(ISdoContainer sdoContainer);
    }
}
