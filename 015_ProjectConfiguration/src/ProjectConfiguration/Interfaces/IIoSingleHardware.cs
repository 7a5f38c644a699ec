namespace MeldaRo.ProjectConfiguration.Interfaces
{
    /// <summary>
    /// Marks an IO configuration item that uses one channel (one pin) of a module.
    /// </summary>
    public interface IIoSingleHardware
    {
    }
}
