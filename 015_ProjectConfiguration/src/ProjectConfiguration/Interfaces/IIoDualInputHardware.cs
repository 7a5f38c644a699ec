/*
 * Dual input hardware with a settable SyncTime, which V2.CalculateInput converts into the pair's
 * 16-bit discrepancy slot.
 */
using NLog;
using MeldaRo.Localization;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Target.Hardware;

namespace MeldaRo.ProjectConfiguration.Interfaces
{
    public interface IIoDualInputHardware : IIoDualHardware
    {
        uint SyncTime { get; set; }
    }
}
