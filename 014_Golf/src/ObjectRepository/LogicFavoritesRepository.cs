/*
 * Favourites list that accepts only function block configuration items and saves the current order
 * of ids, joined by commas, to UserConfiguration.Instance.LogicFavorites.
 */
using System.Linq;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Tools;

namespace MeldaRo.ObjectRepository
{
	public class LogicFavoritesRepository : FavoritesRepository
	{
		protected override bool CanElementBeAdded(ICreatedRepositoryItem item)
		{
			return item is IConfigurationItemFunctionBlock;
		}

		protected override void SaveFavorites()
		{
			UserConfiguration.Instance.LogicFavorites = string.Join(",", this.Select(x => x.Id));
		}
	}
}
