namespace MeldaRo.ProjectConfiguration.Interfaces
{
    /// <summary>
    /// Is implemented from the dual channel output configuration items.
    /// </summary>
    public interface IIoDualOutputHardware : IIoDualHardware
    {
    }
}
