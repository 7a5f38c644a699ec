using System;
using System.Collections.Generic;
using System.Linq;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration
{
    public static class PortConnectionSelector
    {
        /// <summary>
        /// Removes all selected visual ports.
        /// </summary>
        public static void Deselect()
        {
            Project.CurrentProject.CurrentStation.CurrentLogicPage.PortProviders.SelectMany(portProvider => portProvider.Outputs.Union<PortBase>(portProvider.Inputs)).ForEach(port => port.IsConnectionAllowed = false);
        }

        /// <summary>
        /// Selects all visual ports that can be connected with the specified visual port.
        /// </summary>
        /// <param name="port">The visual port to connect to.</param>
        public static void Select(IConfigurationItemPort port)
        {
            // Gets all port providers that ports can belong to.
            List<IPortProvider> portProviders = Project.CurrentProject.CurrentStation.CurrentLogicPage.PortProviders.Where(portProvider => port.PortProvider != portProvider).ToList();

            // Then removes all function blocks that must be removed and gets all outputs that have not been removed and therefore are allowed to connect to the specified input and sets selection.
            IConfigurationItemInputPort inputPort = port as IConfigurationItemInputPort;
            if (inputPort != null)
            {
                RemoveAllFunctionBlocksThatAreConnectedToOutputs(portProviders, (IPortProvider)inputPort.PortProvider);
                SelectAllPorts((IPort)port, portProviders.SelectMany(portProvider => portProvider.Outputs.Where(output => output.PortProvider == portProvider)));
            }

            // Then removes all function blocks that must be removed and gets all inputs that have not been removed and therefore are allowed to connect to the specified output and sets selection.
            IConfigurationItemOutputPort outputPort = port as IConfigurationItemOutputPort;
            if (outputPort != null)
            {
                RemoveAllFunctionBlocksThatAreConnectedToInputs(portProviders, (IPortProvider)outputPort.PortProvider);
                SelectAllPorts((IPort)port, portProviders.SelectMany(portProvider => portProvider.Inputs.Where(input => input.PortProvider == portProvider)));
            }
        }

        /// <summary>
        /// Tries to connect a port to another port.
        /// </summary>
        /// <param name="port1">The first port.</param>
        /// <param name="port2">The second port.</param>
        /// <returns><c>true</c> if ports can be connected; otherwise, <c>false</c>.</returns>
        public static bool TryToConnect(IPort port1, IPort port2)
        {
            // Checks if only one of the ports is an input port and the other is an output port.
            IConfigurationItemInputPort inputPort = port1 as IConfigurationItemInputPort ?? port2 as IConfigurationItemInputPort;
            IConfigurationItemOutputPort outputPort = port1 as IConfigurationItemOutputPort ?? port2 as IConfigurationItemOutputPort;
            if (inputPort == null || outputPort == null || !port1.CanAddConnection || !port2.CanAddConnection)
                return false;

            // Gets all port providers and adds the port provider that belongs to the specified input guaranteed to be collected in the end in case it is a lone function block.
            List<IPortProvider> portProviders = Project.CurrentProject.CurrentStation.CurrentLogicPage.PortProviders.ToList();
            if (!portProviders.Contains(inputPort.PortProvider))
                portProviders.Add((IPortProvider)inputPort.PortProvider);

            // Then removes all function blocks that have to be removed.
            RemoveAllFunctionBlocksThatAreConnectedToInputs(portProviders, (IPortProvider)outputPort.PortProvider);

            // And checks if by adding the connection the input state configuration method yields true for both port providers and the resulting collection contains the specified input because it is guaranteed to be collected in the end.
            return ((IPortProvider)inputPort.PortProvider).IsPortConnectionAllowed((IPort)inputPort, (IPort)outputPort) &&
                   ((IPortProvider)outputPort.PortProvider).IsPortConnectionAllowed((IPort)outputPort, (IPort)inputPort) &&
                   portProviders.Contains(inputPort.PortProvider);
        }

        /// <summary>
        /// Do for all ports.
        /// </summary>
        /// <param name="portProviders">The port providers.</param>
        /// <param name="ports">The ports.</param>
        /// <param name="action">The action to carry out.</param>
        private static void DoForAllPorts(ICollection<IPortProvider> portProviders, IEnumerable<IConfigurationItemPort> ports, Action<IConfigurationItemPort> action)
        {
            foreach (IConfigurationItemPort connectedPort in ports)
            {
                // Removes the port provider of the port because there is a connected port.
                portProviders.Remove((IPortProvider)connectedPort.PortProvider);

                // Carries out the action for all ports connected to the port.
                foreach (IConfigurationItemPort port in connectedPort.ConfigurationItemPorts)
                    action(port);
            }
        }

        /// <summary>
        /// Removes all function blocks that are connected to inputs of this function block and this function block.
        /// </summary>
        /// <param name="portProviders">The port providers.</param>
        /// <param name="portProvider">The port provider.</param>
        private static void RemoveAllFunctionBlocksThatAreConnectedToInputs(ICollection<IPortProvider> portProviders, IPortProvider portProvider)
        {
            // Removes this function block as it must be removed anyway.
            portProviders.Remove(portProvider);

            // Traverses all function blocks this block is connected to and removes these as well.
            DoForAllPorts(portProviders, portProvider.Inputs, itemPort => RemoveAllFunctionBlocksThatAreConnectedToInputs(portProviders, (IPortProvider)itemPort.PortProvider));
        }

        /// <summary>
        /// Removes all function blocks that are connected to outputs of this function block and this function block.
        /// </summary>
        /// <param name="portProviders">The port providers.</param>
        /// <param name="portProvider">The port provider.</param>
        private static void RemoveAllFunctionBlocksThatAreConnectedToOutputs(ICollection<IPortProvider> portProviders, IPortProvider portProvider)
        {
            // Removes this function block as it must be removed anyway.
            portProviders.Remove(portProvider);

            // Traverses all function blocks this function block is connected to and removes these as well.
            DoForAllPorts(portProviders, portProvider.Outputs, itemPort => RemoveAllFunctionBlocksThatAreConnectedToOutputs(portProviders, (IPortProvider)itemPort.PortProvider));
        }

        /// <summary>
        /// Selects all specified ports that can be connected to <paramref name="connectedPort"/> and can add connections to <paramref name="connectedPort"/>.
        /// </summary>
        /// <param name="connectedPort">The connected port.</param>
        /// <param name="ports">The ports to select.</param>
        private static void SelectAllPorts(IPort connectedPort, IEnumerable<IPort> ports)
        {
            // Sets the specified ports as allowed connection which can be connected to the specified port.
            ports.Where(port => ((IPortProvider)port.PortProvider).IsPortConnectionAllowed(port, connectedPort) && ((IPortProvider)connectedPort.PortProvider).IsPortConnectionAllowed(connectedPort, port) && port.CanAddConnection && port.IsEnabled).ForEach(port => port.IsConnectionAllowed = true);
        }
    }
}
