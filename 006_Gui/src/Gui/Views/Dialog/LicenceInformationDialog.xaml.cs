/*
 * Shows a PDF from PdfContent in a modal window. PdfContent must be set before the window loads,
 * because the stream is handed to the viewer only in the Loaded handler and is skipped when null.
 * The viewer's context menu is suppressed.
 */
namespace MeldaRo.Gui.Views.Dialog
{
    using System.Windows;
    using System.Windows.Controls;

    using MeldaRo.Gui.Tools;

    /// <summary>
    /// Interaction logic for LicenceInformationDialog.xaml
    /// </summary>
    public sealed partial class LicenceInformationDialog : ModalWindow
    {
        public LicenceInformationDialog()
            : base(null)
        {
            this.InitializeComponent();

            this.Loaded += this.OnLoaded;
        }

        #region Properties

        public System.IO.Stream PdfContent { private get; set; }

        #endregion

        #region Private members

        private void MyPdfViewerOnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Marking the event handled keeps the viewer's context menu from opening.
            e.Handled = true;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (this.PdfContent != null)
            {
                this.myPdfViewer.LoadDocument(this.PdfContent);
            }
        }

        #endregion
    }
}
