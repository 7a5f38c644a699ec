using System.Collections.Generic;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IPortStateChangedSink
    {
        /// <summary>
        /// Determines whether this instance [can change ports] the specified port.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <returns>
        /// 	<c>true</c> if this instance [can change ports] the specified port; otherwise, <c>false</c>.
        /// </returns>
        bool CanChangePorts(IList<IConfigurationItemPort> port);
        /// <summary>
        /// Sets the port.
        /// </summary>
        /// <param name="port">The port.</param>
        void SetPort(IConfigurationItemPort port);
    }
}
