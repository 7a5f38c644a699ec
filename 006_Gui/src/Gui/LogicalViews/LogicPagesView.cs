using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MeldaRo.ProjectConfiguration.LogicConfiguration;

namespace MeldaRo.Gui.LogicalViews
{
	/// <summary>
	/// A view of the logic pages of the current station; the page chosen becomes the current page.
	/// </summary>
	internal class LogicPagesView : UserControlBase
	{
		protected void LogicPageOnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			((sender as Selector)?.SelectedItem as LogicPage)?.SelectAsCurrentConfigurationItem();
		}
	}
}
