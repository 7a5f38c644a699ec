namespace MeldaRo.Communication.Interfaces
{
    /// <summary>Typ einer Verbindung.</summary>
    public enum CommunicationTypes
    {
        /// <summary>Der Port ist eine USB-Verbindung.</summary>
        Usb, 

        /// <summary>Der Port ist eine Ethernet-Verbindung.</summary>
        Ethernet
    }
}
