/*
 * Logic connection from an OutputPort source to an InputPort sink, with a PathNode route, a
 * bounding rectangle and the IGuiConnection sub-connections it exposes. Add attaches it to a
 * LogicPage and Remove detaches it.
 */
#region using Directives

using System.Collections.Generic;
using System.Windows;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;
using MeldaRo.ProjectConfiguration.LogicConfiguration.RoutingAlgorithm;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;

#endregion

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IConnection : IConfigurationItemConnection
    {
        Rect BoundingBox { get; }
        List<PathNode> Route { get; }
        void Add(LogicPage logicPage);
        void Remove();

        InputPort Sink { get; }
        OutputPort Source { get; }

        IEnumerable<IGuiConnection> SubConnections { get; }
    }
}
