namespace MeldaRo.Gui.PropertyViews {
	/// <summary>
	/// The zone of each input port of a zone diagnosis (its DataContext, the port zones).
	/// </summary>
	public partial class PortZonePropertyControl {
		public PortZonePropertyControl() {
			InitializeComponent();
		}
	}
}
