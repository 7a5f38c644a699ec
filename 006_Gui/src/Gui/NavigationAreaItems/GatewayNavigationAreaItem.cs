/*
 * Registers the gateway view as a navigation entry and gates it on user rights and project
 * content. It is enabled when the current user may view logic and the current station has at least
 * one gateway. It is editable when the user may change gateways and the connection settings allow
 * editing.
 */
#region Using Directives

using System.Linq;
using MeldaRo.Gui.GatewayViews;
using MeldaRo.Gui.Resources;
using MeldaRo.Gui.Resources.Tooltips;
using MeldaRo.Gui.Views.Header;
using MeldaRo.ObjectRepository.Interfaces;

#endregion

namespace MeldaRo.Gui.NavigationAreaItems
{
	/// <summary>
	/// Navigation item for the gateway view.
	/// </summary>
	public sealed class GatewayNavigationAreaItem : NavigationAreaItem
	{
		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public GatewayNavigationAreaItem()
		{
			Name = Resource.GuiGatewayView;
			Icon = "NavigationGatewayBright";
			ViewType = ViewType.Gateway;
			MainView = new GatewayView();
			HeaderView = new GatewayViewHeader();
			LastActiveOrDefaultAnchorableID = "GatewayAnchorable";
			ToolTip = Tooltips.GuiGatewayViewTooltip;
		}

		#endregion

		#region Overridden Methods

		internal override bool CheckIsEditable()
		{
			return GuiData.Instance.UserManagement.CurrentUser.ChangeGateway && GuiData.Instance.Settings.Connection.IsEditable;
		}

		internal override bool CheckIsEnabled()
		{
			// Because Any() is the second operand of the short-circuit, the station's gateways are
			// only enumerated when the user has the ViewLogic right.
			return GuiData.Instance.UserManagement.CurrentUser.ViewLogic &&
			       GuiData.Instance.Project.CurrentStation.Gateways.Any();
		}

		#endregion
	}
}
