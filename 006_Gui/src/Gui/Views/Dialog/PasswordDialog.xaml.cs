/*
 * Code-behind for a password prompt that takes the main window as owner and focuses its password
 * box; the caller reads Password after OK.
 */
using System.Windows;

using MeldaRo.Gui.Tools;

namespace MeldaRo.Gui.Views.Dialog
{
    internal partial class PasswordDialog
    {
        #region Constructor
        public PasswordDialog()
            : base(null)
        {
            this.Owner = Application.Current.MainWindow;
            this.InitializeComponent();
            this.myPasswordBox.Focus();
        }
        #endregion

        public string Password
        {
            get { return this.myPasswordBox.Password; }
        }

        #region Methods

        private void OkClick(object sender, RoutedEventArgs e)
        {
            // A true DialogResult reports acceptance to the caller, which then reads Password.
            this.DialogResult = true;
        }

        #endregion
    }
}
