namespace MeldaRo.Gui.PropertyViews {
	/// <summary>
	/// The ports of a logic item (its DataContext): name, tag name and inversion of each enabled port.
	/// </summary>
	public partial class PortsPropertyControl {
		public PortsPropertyControl() {
			InitializeComponent();
		}
	}
}
