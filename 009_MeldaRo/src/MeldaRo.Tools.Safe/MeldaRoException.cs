using System;
using System.Globalization;

namespace MeldaRo.Tools.Safe
{
    /// <summary>
    /// The exception the MeldaRo code throws; the message is formatted like <see cref="string.Format(string, object[])"/>.
    /// </summary>
    [Serializable]
    public class MeldaRoException : Exception
    {
        public MeldaRoException(string message)
            : base(message)
        {
        }

        public MeldaRoException(string format, params object[] args)
            : base(string.Format(CultureInfo.InvariantCulture, format, args))
        {
        }

        public MeldaRoException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
