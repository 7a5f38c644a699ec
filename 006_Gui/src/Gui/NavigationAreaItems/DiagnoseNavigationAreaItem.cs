/*
 * Registers the diagnosis view as a navigation entry with its name, icon, tree header, main and
 * header views and tooltip, and enables it only for users allowed to read diagnostics.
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
	/// Navigation item for the diagnose view.
	/// </summary>
	public sealed class DiagnoseNavigationAreaItem : NavigationAreaItem
	{
		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public DiagnoseNavigationAreaItem()
		{
			Name = Resource.GuiDiagnosisView;
			Icon = "NavigationDiagnosticBright";
			TreeViewHeader = Resource.GuiDiagnosisView;
			ViewType = ViewType.Diagnosis;
			MainView = new DiagnosisView();
			HeaderView = new DiagnosisViewHeader();
			ToolTip = Tooltips.GuiDiagnosisViewTooltip;
		}

		#endregion

		#region Overridden Methods

		internal override bool CheckIsEnabled()
		{
			// The enabled state follows the current user's ReadDiagnostic right alone; no
			// connection or project condition is checked here.
			return GuiData.Instance.UserManagement.CurrentUser.ReadDiagnostic;
		}

		#endregion
	}
}
