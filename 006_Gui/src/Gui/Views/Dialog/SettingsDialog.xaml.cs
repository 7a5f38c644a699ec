using System.Windows;
using MeldaRo.Gui.Tools;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Views.Dialog
{
    /// <summary>
    /// The general user settings (autosave, auto logout, diagnosis interval, module filters, update check, proxy);
    /// OK writes them to the user configuration.
    /// </summary>
    public partial class SettingsDialog : ModalWindow
    {
        private bool myProxyPasswordChanged;

        public SettingsDialog()
            : base(null)
        {
            InitializeComponent();
            DataContext = UserConfiguration.Instance;
        }

        private void OnProxyPasswordChanged(object sender, RoutedEventArgs e)
        {
            myProxyPasswordChanged = true;
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            if (!mySettingsPanel.BindingGroup.CommitEdit())
            {
                return;
            }

            if (myProxyPasswordChanged)
            {
                UserConfiguration.Instance.ProxyPassword = myProxyPassword.SecurePassword;
            }

            UserConfiguration.Instance.UpdateProxy();
            UserConfiguration.Instance.SaveRegistry();
            DialogResult = true;
        }
    }
}
