namespace MeldaRo.Gui.PropertyViews {
	/// <summary>
	/// The tag name of an item in each language (its DataContext, the language tag names).
	/// </summary>
	public partial class TagNamesPropertyControl {
		public TagNamesPropertyControl() {
			InitializeComponent();
		}
	}
}
