namespace MeldaRo.ProjectConfiguration.Interfaces
{
    /// <summary>
    /// Marks an IO configuration item that uses two channels (two neighbouring pins) of a module.
    /// </summary>
    public interface IIoDualHardware
    {
    }
}
