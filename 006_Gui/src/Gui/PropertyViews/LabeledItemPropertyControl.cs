using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace MeldaRo.Gui.PropertyViews {
	/// <summary>
	/// One row of the property view: the name of the property, its control and its unit.
	/// </summary>
	public class LabeledItemPropertyControl : BasePropertyControl {
		public LabeledItemPropertyControl(PropertyControlConfig config, Binding toolTipBinding, Binding displayUnitBinding) {
			var grid = new Grid { Margin = new Thickness(0, 2, 0, 2) };
			grid.ColumnDefinitions.Add(new ColumnDefinition());
			grid.ColumnDefinitions.Add(new ColumnDefinition());
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var name = new TextBlock { Text = config.Name, TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Center };
			if (toolTipBinding != null) {
				name.SetBinding(ToolTipProperty, toolTipBinding);
			}

			var unit = new TextBlock { Text = config.DisplayUnit, Margin = new Thickness(5, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
			if (displayUnitBinding != null) {
				unit.SetBinding(TextBlock.TextProperty, displayUnitBinding);
			}

			Grid.SetColumn(config.Control, 1);
			Grid.SetColumn(unit, 2);
			grid.Children.Add(name);
			grid.Children.Add(config.Control);
			grid.Children.Add(unit);
			Content = grid;
		}
	}
}
