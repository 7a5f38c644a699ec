using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using MeldaRo.ProjectConfiguration.LogicConfiguration;

namespace MeldaRo.Gui.LogicalViews
{
	/// <summary>
	/// The overview of the logic: the logic pages of the current station with their errors; the one chosen becomes the current page.
	/// </summary>
	internal sealed partial class LogicControlOverview : UserControlBase
	{
		public LogicControlOverview()
		{
			InitializeComponent();
		}

		private void LogicPageOnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			((sender as Selector)?.SelectedItem as LogicPage)?.SelectAsCurrentConfigurationItem();
		}
	}
}
