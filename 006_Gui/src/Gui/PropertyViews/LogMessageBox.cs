using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DORTELIN.XControls;
using MeldaRo.ProjectConfiguration;

namespace MeldaRo.Gui.PropertyViews {
	/// <summary>
	/// Chooses one of the project's log messages; <see cref="LogMessageId"/> is the message's number minus one.
	/// </summary>
	public class LogMessageBox : XComboBox {
		public static readonly DependencyProperty LogMessageIdProperty =
			DependencyProperty.Register(
				"LogMessageId", typeof(byte), typeof(LogMessageBox),
				new FrameworkPropertyMetadata((byte)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnLogMessageIdChanged));

		public LogMessageBox() {
			Loaded += (sender, args) => UpdateItems();
			DropDownOpened += (sender, args) => UpdateItems();
		}

		public byte LogMessageId {
			get { return (byte)GetValue(LogMessageIdProperty); }
			set { SetValue(LogMessageIdProperty, value); }
		}

		protected override void OnSelectionChanged(SelectionChangedEventArgs e) {
			base.OnSelectionChanged(e);
			var message = SelectedItem as LogMessageViewModel;
			if (message != null) {
				LogMessageId = (byte)(message.Number - 1);
			}
		}

		private static void OnLogMessageIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			((LogMessageBox)d).UpdateSelection();
		}

		private void UpdateItems() {
			ItemsSource = Project.CurrentProject?.AvailableLogMessages.ToList();
			UpdateSelection();
		}

		private void UpdateSelection() {
			SelectedItem = (ItemsSource as System.Collections.Generic.List<LogMessageViewModel>)?.FirstOrDefault(message => message.Number - 1 == LogMessageId);
		}
	}
}
