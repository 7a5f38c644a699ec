/*
 * A tag-name text box that follows whichever configuration item its DataContext provider reports
 * as current. When the DataContext changes, it moves its subscription to the new provider. When
 * the provider's current item changes, it moves its subscription to that item. Text typed while an
 * item is current is buffered and only written to that item's TagName when the provider switches
 * to another item. While the item reports a tag-name error, an error flyout opens and the text
 * turns bold and error-coloured.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MeldaRo.Gui.Interfaces;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces;

namespace MeldaRo.Gui.PropertyViews {
	/// <summary>
	/// Interaction logic for TagNameTextBox.xaml
	/// </summary>
	public partial class TagNameTextBox {
		private readonly FontWeight myBoldFontWeight;
		private readonly Brush myErrorTextBrush;
		private readonly FontWeight myStandardFontWeight;
		private readonly Brush myStandardTextBrush;
		private ITreeViewItem myCurrentConfigItem;
		private ICurrentConfigurationItemProvider myCurrentConfigurationItemProvider;
		private string myTemporaryContent;

		public TagNameTextBox() {
			InitializeComponent();
			// The standard weight and brush are read from the text box after InitializeComponent,
			// so UpdateFlyoutIsOpen can restore exactly those values once an error clears.
			myBoldFontWeight = (FontWeight)FindResource("BoldFontWeight");
			myStandardFontWeight = myTagNameTextBox.FontWeight;
			myErrorTextBrush = (Brush)FindResource("ErrorTextBrush");
			myStandardTextBrush = myTagNameTextBox.Foreground;
		}

		/// <summary>
		/// Only a change of TagNameHasError refreshes the display; the error message is re-read at
		/// that moment.
		/// </summary>
		private void CurrentConfigItemOnPropertyChanged(object sender, PropertyChangedEventArgs args) {
			if (args.PropertyName == nameof(ITagNameError.TagNameHasError)) {
				UpdateFlyoutIsOpen();
			}
		}

		private void CurrentConfigurationItemProviderOnPropertyChanged(object sender, PropertyChangedEventArgs args) {
			if (args.PropertyName == nameof(ICurrentConfigurationItemProvider.CurrentConfigurationItem)) {
				// The old item is unhooked first so its later changes no longer touch the flyout.
				// Any buffered text is committed to that item, the one it was typed for.
				if (myCurrentConfigItem != null) {
					myCurrentConfigItem.PropertyChanged -= CurrentConfigItemOnPropertyChanged;
					if (myTemporaryContent != null) {
						myCurrentConfigItem.TagName = myTemporaryContent;
					}
				}

				// The buffer is cleared before switching, so text typed for the previous item
				// never reaches the new one.
				myTemporaryContent = null;
				myCurrentConfigItem = myCurrentConfigurationItemProvider.CurrentConfigurationItem;
				if (myCurrentConfigItem != null) {
					myCurrentConfigItem.PropertyChanged += CurrentConfigItemOnPropertyChanged;
				}

				UpdateFlyoutIsOpen();
			}
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e) {
			// Text is buffered only while the tracked item is non-null and still the provider's
			// current item, so the buffer always belongs to the item it will later be written to.
			if (myCurrentConfigurationItemProvider?.CurrentConfigurationItem == myCurrentConfigItem && myCurrentConfigItem != null) {
				myTemporaryContent = ((TextBox)sender).Text;
			}
		}

		private void TagNameTextBoxOnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			// The previous provider is unhooked so a replaced DataContext stops driving this
			// control. A DataContext that is not a provider leaves no provider set.
			if (myCurrentConfigurationItemProvider != null) {
				myCurrentConfigurationItemProvider.PropertyChanged -= CurrentConfigurationItemProviderOnPropertyChanged;
			}

			myCurrentConfigurationItemProvider = DataContext as ICurrentConfigurationItemProvider;
			if (myCurrentConfigurationItemProvider != null) {
				myCurrentConfigurationItemProvider.PropertyChanged += CurrentConfigurationItemProviderOnPropertyChanged;
			}
		}

		private void UpdateFlyoutIsOpen() {
			// While hidden, the flyout and text styling are left unchanged. An item that does not
			// implement ITagNameError is shown as having no error.
			if (IsVisible) {
				var tagNameError = myCurrentConfigItem as ITagNameError;
				if (tagNameError != null && tagNameError.TagNameHasError) {
					myFlyoutText.Text = tagNameError.TagNameErrorMessage;
					myErrorFlyout.IsOpen = true;
					myTagNameTextBox.FontWeight = myBoldFontWeight;
					myTagNameTextBox.Foreground = myErrorTextBrush;
				} else {
					myErrorFlyout.IsOpen = false;
					myTagNameTextBox.FontWeight = myStandardFontWeight;
					myTagNameTextBox.Foreground = myStandardTextBrush;
				}
			}
		}
	}
}
