/*
 * Contract for a port on a logic item: its connections and whether another can be added, inversion
 * through a command, highlighting, input or safe status, and an offset position.
 */
namespace MeldaRo.ProjectConfiguration.Interfaces
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;

    using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
    using MeldaRo.ProjectConfiguration.Interfaces.Logic;

    public interface IPort : IConfigurationItemPort, IIoPinIsActiveViewModel
    {
        bool CanAddConnection { get; }

        /// <summary>
        /// Because this is a ReadOnlyCollection, callers cannot add or remove connections through
        /// it.
        /// </summary>
        ReadOnlyCollection<IConnection> Connections { get; }

        bool Highlight { get; set; }

        ICommand InvertCommand { get; }

        bool IsConnectionAllowed { get; set; }

        bool IsInput { get; }

        bool IsInvertible { get; set; }

        bool IsSafePort { get; }

        System.Windows.Point PortProviderOffsetPosition { get; set; }
    }
}
