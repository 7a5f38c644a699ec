using System.Windows.Controls;

namespace MeldaRo.Gui.PropertyViews {
	/// <summary>
	/// The parts of one row of the property view: the property's display name, its edit control and its unit.
	/// </summary>
	public sealed class PropertyControlConfig {
		public PropertyControlConfig(string name, Control control, string displayUnit) {
			Name = name;
			Control = control;
			DisplayUnit = displayUnit;
		}

		public string Name { get; }

		public Control Control { get; }

		public string DisplayUnit { get; }
	}
}
