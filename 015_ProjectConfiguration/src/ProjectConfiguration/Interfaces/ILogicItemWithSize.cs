/*
 * Contract for logic items that have a drawing size and sit on a logic page: a check that returns
 * an error value before the item is added, notifications when it is added or removed, and cloning
 * guarded by CanBeCloned.
 */
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.Tools;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface ILogicItemWithSize : IConfigurationItemLogic
    {
        bool CanBeDispersed { get; }

        bool CanBeGrouped { get; }

        System.Windows.Size Size { get; }

        void AddedToLogicPage(LogicPage logicPage);

        MeldaRoError CanAddToLogicPage(bool isGroupLogicPage, bool isAdded);

        bool CanBeCloned();

        ILogicItemWithSize Clone();

        void RemovedFromLogicPage();
    }
}
