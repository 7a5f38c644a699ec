/*
 * Contract for the settings of an output channel: whether test pulses are suppressed, the output
 * mode, the port zones and a settable link to a fast shut-off configuration item.
 */
namespace MeldaRo.ProjectConfiguration.Interfaces
{
    using System.Collections.Generic;

    using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
    using MeldaRo.ProjectConfiguration.Interfaces.Logic;
    using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
    using static MeldaRo.ProjectConfiguration.Target.Shared.Output;

    public interface IIoOutputHardware : IConfigurationItemIo
    {
        bool DisableTestPulses { get; set; }

        IConfigurationItemFastShutOff FastShutOff { get; set; }

        /// <summary>
        /// This flag is get-only, unlike the other flags here, so callers of this interface cannot
        /// set it directly.
        /// </summary>
        bool FastShutOffBypassEnable { get; }

        OutputModes OutputMode { get; set; }

        IEnumerable<PortZone> PortZones { get; }
    }
}
