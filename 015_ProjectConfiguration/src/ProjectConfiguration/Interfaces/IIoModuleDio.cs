namespace MeldaRo.ProjectConfiguration.Interfaces
{
    /// <summary>
    /// Is implemented from the non safe DIO module (inputs I1-I4, outputs Y1-Y4, configurable IY5-IY8).
    /// </summary>
    public interface IIoModuleDio : IIoModule
    {
    }
}
