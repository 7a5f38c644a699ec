using System;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Simulation
{
    /// <summary>
    ///     A error message from the <see cref="ILogicEngine" />.
    /// </summary>
    [Serializable]
    public sealed class LogicEngineException : MeldaRoException
    {
        /// <summary>
        ///     Initializes a new instance of the LogicEngineException class.
        /// </summary>
        /// <param name="detail">The error detail.</param>
        /// <param name="errorCode">The error code.</param>
        public LogicEngineException(uint errorCode, uint detail)
          : base(string.Format("Logic Engine reported error {0}", errorCode))
        {
            ErrorCode = errorCode;
            Detail = detail;
        }

        /// <summary>
        ///     Gets the error detail.
        /// </summary>
        /// <value>
        ///     The error detail.
        /// </value>
        public uint Detail { get; }

        /// <summary>
        ///     Gets the error code.
        /// </summary>
        /// <value>
        ///     The error code.
        /// </value>
        public uint ErrorCode { get; }
    }
}
