namespace MeldaRo.Communication.Interfaces
{
    /// <summary>End points for feedbacks.</summary>
    public enum StateTypes
    {
        /// <summary>Type of a connection established.</summary>
        ConnectionEstablished,

        /// <summary>Type of a connection terminated.</summary>
        ConnectionTerminated
    }
}
