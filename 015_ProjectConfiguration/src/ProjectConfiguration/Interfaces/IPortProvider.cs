/*
 * Logic item that owns observable input and output ports and combines sizing, page membership and
 * port-provider configuration.
 */
namespace MeldaRo.ProjectConfiguration.Interfaces
{
    using System.Collections.ObjectModel;

    using MeldaRo.ProjectConfiguration.Interfaces.Logic;
    using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;

    public interface IPortProvider : ILogicItemWithSize, IConfigurationItemPortProvider, ILogicPageItem
    {
        ObservableCollection<InputPort> Inputs { get; }

        ObservableCollection<OutputPort> Outputs { get; }

        System.Collections.Generic.IEnumerable<PortBase> Ports { get; }

        void AddedConnectionToPort(IPort connectedPort);

        /// <summary>
        /// It is asked whether one of its ports may connect to another port, and it is told when
        /// connections are added, removed or I/O counts change.
        /// </summary>
        bool IsPortConnectionAllowed(IPort ownPort, IPort toPort);

        void OnNumberOfIOsChanged();

        void RemovedConnectionFromPort(IPort connectedPort);
    }
}
