namespace MeldaRo.Gui.Views.Dialog
{
    using System.Windows;

    using MeldaRo.Gui.Tools;

    /// <summary>
    /// Asks for the name and the password (entered twice) of a new user.
    /// </summary>
    public partial class AddUserDialog : ModalWindow
    {
        public AddUserDialog()
            : base(null)
        {
            this.InitializeComponent();
            this.myUserName.Focus();
        }

        public string UserName => this.myUserName.Text.Trim();

        public string Password => this.myPassword.Password;

        private void OnInputChanged(object sender, RoutedEventArgs e)
        {
            this.myOkButton.IsEnabled = !string.IsNullOrEmpty(this.UserName) && this.myPassword.Password == this.myRepeatPassword.Password;
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
