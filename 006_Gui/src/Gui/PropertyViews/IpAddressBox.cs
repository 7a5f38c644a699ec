using System.Text.RegularExpressions;
using System.Windows.Input;
using DORTELIN.XControls;

namespace MeldaRo.Gui.PropertyViews {
	/// <summary>
	/// A text box for an IPv4 address: it takes digits and dots only.
	/// </summary>
	public class IpAddressBox : XTextBox {
		private static readonly Regex NotIpCharacter = new Regex("[^0-9\\.]");

		protected override void OnPreviewTextInput(TextCompositionEventArgs e) {
			if (NotIpCharacter.IsMatch(e.Text)) {
				e.Handled = true;
			}

			base.OnPreviewTextInput(e);
		}
	}
}
