/*
 * A login flyout that refreshes its panel's user list and clears the password each time it opens,
 * and closes when the panel reports a button press.
 */
using System.Windows;
using System.Windows.Controls;

using MeldaRo.ProjectConfiguration;


namespace MeldaRo.Gui.SettingsViews
{
    /// <summary>
    /// Interaction logic for UserLoginFlyout.xaml
    /// </summary>
    sealed partial class UserLogin : DORTELIN.Flyout.Flyout
    {
        public UserLogin()
        {
            InitializeComponent();
        }
        
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if ((e.Property == DORTELIN.Flyout.Flyout.IsOpenProperty) && (bool)e.NewValue)
            {
                // Users come from the live connection when it is connected, otherwise from the
                // loaded project.
                myLoginPanel.Users = GuiData.Instance.CurrentCommunication.IsConnected ? GuiData.Instance.CurrentCommunication.Users : GuiData.Instance.Project.Users;
                myLoginPanel.ResetPassword();
            }
        }

        private void MyLoginPanelOnButtonPressed()
        {
            IsOpen = false;
        }
    }
}
