/*
 * Sorts the connections that touch a set of logic items into those inside the set, those coming in
 * and those going out. The constructor collects the ports of every item that is an IPortProvider
 * and gathers their connections into Connections. It then files each connection by whether its
 * sink, its source or both belong to those ports.
 */
using System.Collections.Generic;
using System.Linq;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    internal sealed class GroupConnections
    {
        #region Constructors

        public GroupConnections(IEnumerable<ILogicItemWithSize> configurationItemLogics)
        {
            // Items that are not IPortProvider are ignored; every port is cast to
            // IConfigurationItemPort.
            var allPorts = configurationItemLogics.OfType<IPortProvider>().ToList().SelectMany(portProvider => portProvider.Ports).Cast<IConfigurationItemPort>().ToList();

            // The HashSet keeps a connection between two ports in the set only once, although both
            // ports report it.
            Connections = new HashSet<IConnection>(allPorts.SelectMany(port => ((IPort)port).Connections));
            Internal = new HashSet<IConnection>();
            Inputs = new HashSet<IConnection>();
            Outputs = new HashSet<IConnection>();

            foreach (var connection in Connections)
            {
                // Both ends in the set put a connection in Internal, only the sink puts it in
                // Inputs, and only the source puts it in Outputs; a connection with neither end in
                // the set throws.
                if (allPorts.Contains(connection.SinkPort) && allPorts.Contains(connection.SourcePort))
                {
                    Internal.Add(connection);
                }
                else if (allPorts.Contains(connection.SinkPort))
                {
                    Inputs.Add(connection);
                }
                else if (allPorts.Contains(connection.SourcePort))
                {
                    Outputs.Add(connection);
                }
                else
                {
                    throw new MeldaRoException("Either the Sink or the Source should be part of the Grouping");
                }
            }
        }

        #endregion Constructors

        #region Properties

        internal HashSet<IConnection> Connections { get; private set; }

        internal HashSet<IConnection> Inputs { get; private set; }

        internal HashSet<IConnection> Internal { get; private set; }

        internal HashSet<IConnection> Outputs { get; private set; }

        #endregion Properties
    }
}
