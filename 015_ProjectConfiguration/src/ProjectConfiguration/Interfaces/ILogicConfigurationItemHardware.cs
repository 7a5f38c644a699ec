/*
 * Hardware logic item that provides ports, with one main port and a flag for whether it can be
 * simulated.
 */
namespace MeldaRo.ProjectConfiguration.Interfaces
{
    using MeldaRo.ProjectConfiguration.Interfaces.Logic;

    public interface ILogicConfigurationItemHardware : IPortProvider
    {
        bool CanBeSimulated { get; }

        IPort Port { get; }
    }
}
