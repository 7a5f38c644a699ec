/*
 * Registers the tags view with its name, icon, tree header, main and header views and tooltip. It
 * is enabled only when the current station has at least one module.
 */
#region Using Directives

using MeldaRo.Gui.MainViews;
using MeldaRo.Gui.Resources;
using MeldaRo.Gui.Resources.Tooltips;
using MeldaRo.Gui.Views.Header;
using MeldaRo.ObjectRepository.Interfaces;
using System.Linq;

#endregion

namespace MeldaRo.Gui.NavigationAreaItems
{
	/// <summary>
	/// Navigation item for the tags view.
	/// </summary>
	public sealed class TagsNavigationAreaItem : NavigationAreaItem
	{
		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public TagsNavigationAreaItem()
		{
			Name = Resource.GuiTagsView;
			Icon = "NavigationTagsBright";
			TreeViewHeader = Resource.GuiTagsView;
			ViewType = ViewType.Tags;
			MainView = new TagsView();
			HeaderView = new TagsViewHeader();
			ToolTip = Tooltips.GuiTagsViewTooltip;
		}

		#endregion

		internal override bool CheckIsEnabled()
		{
			// Same condition as the report view: an empty module list disables the item.
			return GuiData.Instance.Project.CurrentStation.Modules.Any();
		}
	}
}
