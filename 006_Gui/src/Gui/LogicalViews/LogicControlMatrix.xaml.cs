using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using MeldaRo.ProjectConfiguration.LogicConfiguration;

namespace MeldaRo.Gui.LogicalViews
{
	/// <summary>
	/// The logic as a matrix: the logic pages of the current station as tiles; the one chosen becomes the current page.
	/// </summary>
	internal sealed partial class LogicControlMatrix : UserControlBase
	{
		public LogicControlMatrix()
		{
			InitializeComponent();
		}

		private void LogicPageOnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			((sender as Selector)?.SelectedItem as LogicPage)?.SelectAsCurrentConfigurationItem();
		}
	}
}
