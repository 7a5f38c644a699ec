namespace MeldaRo.ProjectConfiguration.Interfaces
{
    /// <summary>
    /// Is implemented from the IO modules (SDIO, SDI, DIO) that extend the CPU of a station.
    /// </summary>
    public interface IIoModule : IHardwareModuleWithIos
    {
    }
}
