namespace MeldaRo.Gui.PropertyViews {
	/// <summary>
	/// The items of the collection in its DataContext, each as a link to the item.
	/// </summary>
	public partial class ItemCollectionPropertyControl {
		public ItemCollectionPropertyControl() {
			InitializeComponent();
		}
	}
}
