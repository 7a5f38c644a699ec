namespace MeldaRo.Gui.Views.Dialog
{
    using System;
    using System.Windows;

    using MeldaRo.Gui.Tools;
    using MeldaRo.ProjectConfiguration;

    /// <summary>
    /// Sets a new password (entered twice); with <c>checkOldPassword</c> the current password must be given first.
    /// </summary>
    public partial class EditPasswordDialog : ModalWindow
    {
        private readonly bool myCheckOldPassword;

        public EditPasswordDialog(string passwordHash, bool checkOldPassword = false)
            : base(null)
        {
            this.InitializeComponent();
            this.PasswordHash = passwordHash;
            this.myCheckOldPassword = checkOldPassword;
            this.myOldPasswordPanel.Visibility = checkOldPassword ? Visibility.Visible : Visibility.Collapsed;
        }

        public string PasswordHash { get; private set; }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            this.myOkButton.IsEnabled = this.myNewPassword.Password == this.myRepeatPassword.Password;
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            if (this.myCheckOldPassword && !Encryption.IsPasswordCorrect(Convert.FromBase64String(this.PasswordHash), this.myOldPassword.Password))
            {
                this.myErrorText.Text = Gui.Resources.Resource.GuiWrongPasswordText;
                return;
            }

            this.PasswordHash = Convert.ToBase64String(Encryption.GetHash(this.myNewPassword.Password));
            this.DialogResult = true;
        }
    }
}
