using System;

namespace MeldaRo.Global.Contracts
{
    /// <summary>
    /// Mit diesem Interface können einzelnen Mitteilungen dargestellt werden.
    /// </summary>
    public interface IStatusMessageDistributor
    {
        void RegisterClient(IStatusMessageReceiver receiver);

        void UnregisterClient(IStatusMessageReceiver receiver);

        /// <summary>
        /// Versendet eine asynchrone Statusmitteilung an angemeldete Clients.
        /// </summary>
        /// <returns>Message ID.</returns>
        int DistributeAsyncMessage(string message, bool isBlocking = false, StatusMessageSeverity severity = StatusMessageSeverity.Info, StatusMessageImportance importance = StatusMessageImportance.Normal);

        void OnAsyncMessageCompleted( int id );

        /// <summary>
        /// Stellt eine Message auf der Statusbar dar.
        /// </summary>
        void DistributeMessage( string message, StatusMessageSeverity severity, StatusMessageImportance importance, TimeSpan minVisibleTime );

        void DistributeMessage(string message, StatusMessageSeverity severity = StatusMessageSeverity.Info, StatusMessageImportance importance = StatusMessageImportance.Normal);
    }
}
