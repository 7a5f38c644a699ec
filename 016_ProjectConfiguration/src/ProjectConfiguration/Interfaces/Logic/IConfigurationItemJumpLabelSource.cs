namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    /// <summary>
    /// Interface for a jump instruction source item (the counterpart of <see cref="IConfigurationItemJumpLabelSink"/>)
    /// </summary>
    public interface IConfigurationItemJumpLabelSource
    {
    }
}
