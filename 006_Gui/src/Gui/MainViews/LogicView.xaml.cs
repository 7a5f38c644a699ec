using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using MeldaRo.ProjectConfiguration.LogicConfiguration;

namespace MeldaRo.Gui.MainViews
{
	/// <summary>
	/// The logic view: the logic pages of the current station; the one chosen becomes the current page.
	/// </summary>
	internal sealed partial class LogicView : UserControlBase
	{
		public LogicView()
		{
			InitializeComponent();
		}

		private void LogicPageOnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			((sender as Selector)?.SelectedItem as LogicPage)?.SelectAsCurrentConfigurationItem();
		}
	}
}
