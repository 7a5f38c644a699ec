/*
 * Registers the hardware view as a navigation entry that is never editable and is enabled only
 * while the connection reports IsConnected. On each update, a disabled item removes its single
 * document of this content type from the dock.
 */
#region Using Directives

using MeldaRo.Gui.MainViews;
using MeldaRo.Gui.Resources;
using MeldaRo.Gui.Resources.Tooltips;
using MeldaRo.Gui.Views.Header;
using MeldaRo.ObjectRepository.Interfaces;

#endregion

namespace MeldaRo.Gui.NavigationAreaItems
{
	/// <summary>
	/// Navigation item for the hardware view.
	/// </summary>
	public sealed class HardwareNavigationAreaItem : NavigationAreaItem
	{
		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public HardwareNavigationAreaItem()
		{
			Name = Resource.GuiHardwareView;
			Icon = "NavigationHardwareBright";
			ViewType = ViewType.Hardware;
			TreeState = TreeStates.Both;
			MainView = new HardwareView();
			HeaderView = new HardwareViewHeader();
			ToolTip = Tooltips.GuiHardwareViewTooltip;
		}

		#endregion

		#region Overridden Methods

		internal override bool CheckIsEditable()
		{
			// Hardware data is read-only in this view regardless of user rights or connection
			// state.
			return false;
		}

		internal override bool CheckIsEnabled()
		{
			return GuiData.Instance.Settings.Connection.IsConnected;
		}

		public override void OnUpdate()
		{
			if (!IsEnabled)
			{
				CurrentSettings.Dock.RemoveSingleTypeDocument(ContentType);
			}
		}

		#endregion

	}
}
