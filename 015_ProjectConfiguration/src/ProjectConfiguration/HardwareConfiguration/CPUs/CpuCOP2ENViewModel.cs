using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs
{
    /// <summary>
    /// Represents the CP-OS CPU "CPU-COP10" with Fieldbus connector
    /// </summary>
    public sealed class CpuCOP2ENViewModel : CpuCop2ViewModelBase
    {
    }
}
