/*
 * Favourites list restricted to IO, IO container and hardware configuration items; saving writes
 * the current order of item ids, joined by commas, to
 * UserConfiguration.Instance.HardwareFavorites.
 */
using System.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Tools;

namespace MeldaRo.ObjectRepository
{
	public class HardwareFavoritesRepository : FavoritesRepository
	{
		protected override bool CanElementBeAdded(ICreatedRepositoryItem item)
		{
			return item is IConfigurationItemIo ||
				item is IConfigurationItemIoContainer ||
				item is IConfigurationItemHardware;
		}

		protected override void SaveFavorites()
		{
			UserConfiguration.Instance.HardwareFavorites = string.Join(",", this.Select(x => x.Id));
		}
	}
}
