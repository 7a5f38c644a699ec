using System.Collections.Generic;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    /// <summary>
    /// Interface for port state dispatcher
    /// </summary>
    public interface IStateDispatcher
    {
        #region Public Properties

        /// <summary>
        /// Sets the port state changed sink.
        /// </summary>
        /// <value>The port state changed sink.</value>
        IPortStateChangedSink PortStateChangedSink { set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether this instance [can change port] the specified ports.
        /// </summary>
        /// <param name="ports">The ports.</param>
        /// <returns>
        /// 	<c>true</c> if this instance [can change port] the specified ports; otherwise, <c>false</c>.
        /// </returns>
        bool CanChangePort(IConfigurationItemPort ports);

        /// <summary>
        /// Determines whether this instance [can change port] the specified enumeration of ports.
        /// </summary>
        /// <param name="ports">The ports.</param>
        /// <returns>
        /// 	<c>true</c> if this instance [can change port] the specified enumeration of ports; otherwise, <c>false</c>.
        /// </returns>
        bool CanChangePorts(IEnumerable<IConfigurationItemPort> ports);

        /// <summary>
        /// Sets the current time.
        /// </summary>
        /// <param name="time">The time.</param>
        void SetCurrentTime(long time);

        /// <summary>
        /// Ports the state changed.
        /// </summary>
        /// <param name="port">The port.</param>
        void PortStateChanged(IConfigurationItemPort port);

        /// <summary>
        /// Ports the state changed.
        /// </summary>
        /// <param name="data">The state changed data.</param>
        void PortStateChanged(StateChangedData data);
        /// <summary>
        /// Resets the whole state.
        /// </summary>
        void ResetStates();
        #endregion
    }
}
