namespace MeldaRo.Communication.Interfaces
{
    /// <summary>Definiert die Kommandos auf der Datenebene.</summary>
    public interface IDataLayerCommand
    {
        /// <summary>Schließt den Kommunikationskanal wieder und gibt alle Ressourcen frei.</summary>
        void Close();

        /// <summary>Öffnet den seriellen Port.</summary>
        /// <returns>Liefert Wahr, falls der serielle Port geöffnet wurde.</returns>
        bool Open();

        /// <summary>Liest die Telegrammdaten aus dem Seriel-Port.</summary>
        /// <param name="data">Zeiger auf den Lesepuffer.</param>
        /// <param name="length">Länge des Lesepuffers.</param>
        /// <returns>Anzahl gelesener Bytes.</returns>       
        int ReadPacket(byte[] data, int length);

        /// <summary>Schreibt die Telegrammdaten in den Seriel-Port.</summary>
        /// <param name="data">Zeiger auf den Schreibpuffer.</param>
        /// <param name="length">Länge des Schreibpuffers.</param>
        /// <returns>Liefert Wahr, falls der Puffer geschrieben wurde.</returns>
        bool WritePacket(byte[] data, int length);
    }
}
