namespace MeldaRo.Communication.SdoLayer
{
    /// <summary>
    /// Holds the time settings of the SDO layer.
    /// </summary>
    internal static class SdoSettings
    {
        /// <summary>
        /// Timeout in [ms] of a whole transaction.
        /// </summary>
        public const int TimeoutTransaction = 10000;

        /// <summary>
        /// Timeout in [ms] for receiving one complete frame.
        /// </summary>
        public const int TimeoutReceiveFrame = 5000;

        /// <summary>
        /// Timeout in [ms] for waiting on the next SDO container of the queue.
        /// </summary>
        public const int TimeoutQueue = 25;

        /// <summary>
        /// Timeout in [ms] for waiting on the SDO layer thread to end.
        /// </summary>
        public const int TimeoutJoin = 1000;
    }
}
