using System.Windows;
using System.Windows.Controls;
using DORTELIN.XControls;

namespace MeldaRo.Gui.PropertyViews {
	/// <summary>
	/// A category of the property view: an expander holding the rows of its properties.
	/// </summary>
	public class PropertyExpander : BasePropertyControl {
		private readonly XExpander myExpander;
		private readonly StackPanel myPanel = new StackPanel();

		public PropertyExpander() {
			myExpander = new XExpander { Content = myPanel };
			Content = myExpander;
		}

		public object Header {
			get { return myExpander.Header; }
			set { myExpander.Header = value; }
		}

		public bool IsExpanded {
			get { return myExpander.IsExpanded; }
			set { myExpander.IsExpanded = value; }
		}

		public void AddChildren(UIElement element) {
			myPanel.Children.Add(element);
		}
	}
}
