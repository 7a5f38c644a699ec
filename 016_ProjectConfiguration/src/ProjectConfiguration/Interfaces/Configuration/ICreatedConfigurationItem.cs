using MeldaRo.ObjectRepository.Interfaces;

namespace MeldaRo.ProjectConfiguration.Interfaces.Configuration
{
    /// <summary>
    /// A configuration item that was created from a repository item (its <see cref="ICreatedRepositoryItem.Factory"/>).
    /// </summary>
    public interface ICreatedConfigurationItem : ICreatedRepositoryItem, IConfigurationItem
    {
    }
}
