/*
 * Asks whether to save the current file before its changes are discarded, and reports the choice
 * through Result. Result is Cancel when the user cancels, and OK after discarding or after a
 * successful save. The window is its own DataContext so the XAML can bind MessageText.
 */
namespace MeldaRo.Gui.Views.Dialog
{
    using System.IO;
    using System.Windows;
    using MeldaRo.Gui.Resources;
    using MeldaRo.Gui.Tools;
    using MeldaRo.Tools;

    using Forms = System.Windows.Forms;

    /// <summary>
    /// Interaction logic for SaveProjectDialog.xaml
    /// </summary>
    public partial class SaveProjectDialog : ModalWindow
    {
        public SaveProjectDialog()
            : base(null)
        {
            this.InitializeComponent();

            this.DataContext = this;

            // Only the file name without folder or extension is inserted into the message.
            this.MessageText = string.Format(Resource.GuiDiscardChangesText, Path.GetFileNameWithoutExtension(GuiData.Instance.CurrentFileName));
        }

        public string MessageText { get; private set; }

        /// <summary>
        /// Stays at the enum default None if the window is closed without using a button.
        /// </summary>
        public Forms.DialogResult Result { get; private set; }

        private void OnClickCancel(object sender, RoutedEventArgs e)
        {
            this.Result = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void OnClickNoSave(object sender, RoutedEventArgs e)
        {
            this.Result = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void OnClickSave(object sender, RoutedEventArgs e)
        {
            // If SaveAs returns false, the dialog stays open and Result is left unchanged.
            if (GlobalCommandHandler.SaveAs(FileConstants.FileFilterProjectFile, null))
            {
                this.Result = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }
    }
}
