namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    /// <summary>
    /// This interface represents an input port
    /// </summary>
    public interface IConfigurationItemInputPort : IConfigurationItemPort
    {
    }
}
