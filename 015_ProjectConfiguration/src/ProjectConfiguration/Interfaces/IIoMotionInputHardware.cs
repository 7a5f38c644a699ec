namespace MeldaRo.ProjectConfiguration.Interfaces
{
    /// <summary>
    /// Where the CPU ports sit depends on the target's CPU count, so read MinCPUPortIndex and
    /// MaxCPUPortIndex rather than assuming fixed positions.
    /// </summary>
    public interface IIoMotionInputHardware: IIoSingleHardware
    {
        /// <summary>
        /// The image version first introduces PLCs with only one CPU,
        /// so the PLC ports are at the lowest indices.
        /// All other targets currently have two CPUs,
        /// the first one at the highest indices.
        /// </summary>
        int MinCPUPortIndex { get; }

        /// <summary>
        /// The image version first introduces PLCs with only one CPU,
        /// so the PLC ports are at the lowest indices.
        /// All other targets currently have two CPUs,
        /// the first one at the highest indices.
        /// </summary>
        int MaxCPUPortIndex { get; }

        int PortCount { get; }

        int PortPadding { get; }
    }
}
