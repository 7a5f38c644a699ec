/*
 * Shows the overview as one shared dock document. Activation only brings it forward if it is
 * already open. Otherwise it wraps MainView in a new document, keyed by order key plus name, and
 * hands it to AddOrActivateSingleTypeDocument.
 */
#region Using Directives

using MeldaRo.Gui.Resources;
using MeldaRo.Gui.Resources.Tooltips;
using MeldaRo.Gui.Views.Header;
using MeldaRo.ObjectRepository.Interfaces;

#endregion

namespace MeldaRo.Gui.NavigationAreaItems
{
	/// <summary>
	/// Navigation item for the overview view.
	/// </summary>
	public sealed class OverviewNavigationAreaItem : NavigationAreaItem
	{
		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public OverviewNavigationAreaItem()
		{
			Name = Resource.GuiOverviewText;
			Icon = "ToolbarViewMenuBright";
			MainView = new MainViews.OverviewView();
			ViewType = ViewType.Overview;
			HeaderView = new OverviewViewHeader();
			LastActiveOrDefaultAnchorableID = "ProjectStructureAnchorable";
			ToolTip = Tooltips.GuiOverviewTooltip;
		}

		#endregion

		#region Overridden Methods
		internal override void OnActivation()
		{
			// A null result counts as not open.
			var isOpen = CurrentSettings.Dock.CheckIfDocumentIsOpen(ContentType, Name);
			if (isOpen.HasValue && isOpen.Value)
			{
				CurrentSettings.Dock.EnsureDocumentTypeIsVisible(ContentType, "");
				// Returning early keeps the already hosted MainView from being wrapped in a second
				// document.
				return;
			}

			var anchorableOverview = new ExtendedLayoutDocument
			{
				Title = Name,
				ContentId = OrderByKey + Name,
				Content = MainView
			};

			CurrentSettings.Dock.AddOrActivateSingleTypeDocument(anchorableOverview, 0);
		}

		internal override void OnDeactivation()
		{
			base.OnDeactivation();
		}
		#endregion

	}
}
