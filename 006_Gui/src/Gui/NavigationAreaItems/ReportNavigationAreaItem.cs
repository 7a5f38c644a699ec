/*
 * Registers the report view with its main view bound to the shared report object, enabled only
 * when the current station has modules. Each activation refreshes the report before the base
 * activation runs.
 */
#region Using Directives

using System.Linq;
using MeldaRo.Gui.MainViews;
using MeldaRo.Gui.Resources;
using MeldaRo.Gui.Resources.Tooltips;
using MeldaRo.Gui.Views.Header;
using MeldaRo.ObjectRepository.Interfaces;

#endregion

namespace MeldaRo.Gui.NavigationAreaItems
{
	/// <summary>
	/// Navigation item for the report view.
	/// </summary>
	public sealed class ReportNavigationAreaItem : NavigationAreaItem
	{
		#region Constructors

		/// <summary>
		/// Constructs a new instance.
		/// </summary>
		public ReportNavigationAreaItem()
		{
			Name = Resource.GuiReportView;
			Icon = "NavigationReportBright";
			ViewType = ViewType.Report;
			MainView = new ReportView{DataContext = GuiData.Instance.Report};
			HeaderView = new ReportViewHeader();
			ToolTip = Tooltips.GuiReportViewTooltip;
		}

		#endregion

		internal override bool CheckIsEnabled()
		{
			return GuiData.Instance.Project.CurrentStation.Modules.Any();
		}

		internal override void OnActivation()
		{
			// Runs the refresh command with no parameter, so every switch to this view reloads the
			// report first.
			GuiData.Instance.Report.RefreshCommand.Execute(null);

			base.OnActivation();
		}
	}
}
