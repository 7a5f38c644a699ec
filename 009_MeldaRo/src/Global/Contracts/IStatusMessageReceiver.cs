namespace MeldaRo.Global.Contracts
{
    /// <summary>
    /// Dieses Interface muss von Komponenten zur Verfügung gestellt werden, die Benachrichtigungen haben wollen wenn eine neue Statusmitteilung angezeigt wird.
    /// </summary>
    public interface IStatusMessageReceiver
    {
        void ShowMessage( IStatusMessage message );

        /// <summary>
        /// Only the ID arrives, so receivers must track messages by ID.
        /// </summary>
        void AsyncOperationCompleted( int messageId );
    }
}
