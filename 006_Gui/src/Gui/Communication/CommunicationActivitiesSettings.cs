namespace MeldaRo.Gui.Communication {
    /// <summary>
    /// Stores all communication activities settings.
    /// </summary>
    internal static class CommunicationActivitiesSettings {
        /// <summary>
        /// Same 30 * 1000 value as VerifyData.VerifyTimeout; keep both in step.
        /// </summary>
        internal const int VerifyTimeout = 30 * 1000;
    }
}
