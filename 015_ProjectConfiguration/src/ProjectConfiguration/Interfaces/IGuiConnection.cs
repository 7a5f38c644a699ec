/*
 * GUI-level connection holding a PathNode route and the IConnection objects it groups; Move shifts
 * it by a vector offset.
 */
using System.Collections.Generic;
using System.Windows;
using MeldaRo.ProjectConfiguration.LogicConfiguration.RoutingAlgorithm;
using System.Collections.ObjectModel;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IGuiConnection : IConfigurationItemLogic
    {
        List<PathNode> Route { get; }

        ReadOnlyCollection<IConnection> Connections { get; }

        void Move(Vector offset);
    }
}
