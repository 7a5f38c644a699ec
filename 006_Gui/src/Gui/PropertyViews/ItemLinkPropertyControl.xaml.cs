using System.Windows;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.IoConfiguration;

namespace MeldaRo.Gui.PropertyViews {
	/// <summary>
	/// A link to the item in its DataContext (a tree item or a logic page entry): a click selects that item.
	/// </summary>
	public partial class ItemLinkPropertyControl {
		public ItemLinkPropertyControl() {
			InitializeComponent();
		}

		private void OnLinkClick(object sender, RoutedEventArgs e) {
			var item = DataContext as ITreeViewItem ?? (DataContext as ConfigurationItemLogicFactory.LogicPageItem)?.LogicPage;
			item?.SelectAsCurrentConfigurationItem();
		}
	}
}
