namespace MeldaRo.Communication.Interfaces
{
    using System;

    /// <summary>Periodic commands.</summary>
    [Flags]
    public enum PeriodicCommands
    {
        /// <summary>No request over periodical SDO.</summary>
        None = 0x00,

        /// <summary>Periodical update of online temperature vector.</summary>
        OnlineTempVector = 0x01,

        /// <summary>Periodical update of online data.</summary>
        OnlineData = 0x02,

        /// <summary>Periodical update about led data.</summary>
        LedData = 0x04
    }
}
