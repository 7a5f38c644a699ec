namespace MeldaRo.ProjectConfiguration.Interfaces.Logic
{
    /// <summary>
    /// This interface represents an output port
    /// </summary>
    public interface IConfigurationItemOutputPort : IConfigurationItemPort
    {
        /// <summary>
        /// Determines whether this instance contains a connection with the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>
        ///   <c>true</c> if this instance [contains connection the specified id]; otherwise, <c>false</c>.
        /// </returns>
        bool ContainsConnection(int id);
    }
}
