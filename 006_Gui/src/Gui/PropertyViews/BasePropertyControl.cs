/*
 * A user-control base whose boolean ShowItem dependency property drives its Visibility: true shows
 * the control and false collapses it. Each change of the value also raises ShowItemChanged with
 * the new value, so owners can react without watching Visibility themselves.
 */
using System.Windows;
using System.Windows.Controls;

namespace MeldaRo.Gui.PropertyViews {
	public class BasePropertyControl : UserControl {
		public static readonly DependencyProperty ShowItemProperty =
			DependencyProperty.Register(
				"ShowItem",	typeof(bool), typeof(BasePropertyControl),
				new FrameworkPropertyMetadata(OnShowItemChanged));

		public BasePropertyControl() {
			// The registered default is false, so this assignment is a real change: the callback
			// runs, the control becomes Visible, and controls start shown.
			ShowItem = true;
		}

		public event System.Action<bool> ShowItemChanged;

		public bool ShowItem {
			get { return (bool)GetValue(ShowItemProperty); }
			set { SetValue(ShowItemProperty, value); }
		}

		protected static void OnShowItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			var control = d as BasePropertyControl;
			if (control != null && !e.NewValue.Equals(e.OldValue)) {
				bool newVisibility = e.NewValue is bool && (bool)e.NewValue;
				control.Visibility = newVisibility ? Visibility.Visible : Visibility.Collapsed;
				if (control.ShowItemChanged != null) {
					control.ShowItemChanged(newVisibility);
				}
			}
		}
	}
}
