/*
 * Module contract that combines fast shut-off configuration with hosting I/Os, plus an enum of
 * terminal styles.
 */
namespace MeldaRo.ProjectConfiguration.Interfaces
{
    using MeldaRo.ProjectConfiguration.Target.Hardware;

    public interface IIoModuleSdio : IFastShutOffConfig, IHardwareModuleWithIos
    {
        uint PdoBypassOffset { get; }
    }

    public enum Terminals
    {
        SpringLoadedTerminal,
        ScrewTerminal
    }
}
