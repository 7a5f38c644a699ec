/*
 * Code-behind for a panel where the user picks an entry from a combo box filled from Users, types
 * a password, and presses one action button that logs in or out. The button's caption is both its
 * display and its mode: SetLoginLogoutButton sets it from the selection and the current user, and
 * LogoutButtonPressed reads it back to choose the branch. When connected, the action goes to the
 * target through the current station's communication. When offline, only the local user management
 * is used. Cancel and successful actions both end in OnClosed, which raises CloseLoginPanel.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MeldaRo.Gui.Resources;

using System.Windows;
using System.Windows.Input;
using DORTELIN.XControls;
using NLog;

using MeldaRo.ProjectConfiguration;
using Logger = NLog.Logger;

namespace MeldaRo.Gui.Views.Dialog
{
    using System.Windows.Controls;

    /// <summary>
    /// User can get logged in/out
    /// </summary>
    public sealed partial class LoginPanel
    {
        public event Action CloseLoginPanel;

        public static readonly DependencyProperty IsFlyoutLoginProperty = DependencyProperty.Register(
            "IsFlyoutLogin", typeof(bool),
            typeof(LoginPanel), new PropertyMetadata(false));

        public static readonly DependencyProperty UsersProperty = DependencyProperty.Register(
            "Users", typeof (ObservableCollection<UserConfigurationViewModel>),
            typeof (LoginPanel), new PropertyMetadata(null));

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public LoginPanel()
        {
            
            InitializeComponent();
            // Called with null sender and args so that only the button caption is set for the
            // initial selection; no focus change happens because the sender is not an XComboBox.
            SelectedUserChanged(null, null);
        }

        /// <summary>
        /// Gets if current flyout is for this login
        /// </summary>
        public bool IsFlyoutLogin
        {
            get { return (bool) GetValue(IsFlyoutLoginProperty); }
            set { SetValue(IsFlyoutLoginProperty, value); }
        }

        /// <summary>
        /// Users such as Service or User
        /// </summary>
        public ObservableCollection<UserConfigurationViewModel> Users
        {
            get { return (ObservableCollection<UserConfigurationViewModel>) GetValue(UsersProperty); }
            set { SetValue(UsersProperty, value); }
        }

        /// <summary>
        /// Resets the entered Password to empty
        /// </summary>
        public void ResetPassword()
        {
            // Clears only the password box; the selection and the button caption stay as they are.
            myPasswordBox.Password = string.Empty;
        }

        /// <summary>
        /// Releases the connection to the target and closes the panel
        /// </summary>
        private void CancelButtonPressed(object sender, RoutedEventArgs e)
        {
            // If not logged in then the system is only connnected for getting information and therefore needs to be closed for allowing another connection monitor
            if(!(GuiData.Instance.UserManagement.IsLoggedIn && GuiData.Instance.CurrentCommunication.CanTargetExecuteCommands) && GuiData.Instance.Project.CurrentStation.Communication != null)
                GuiData.Instance.Project.CurrentStation.Communication.Dispose();
            // Closing happens whether or not the communication was disposed above.
            OnClosed();
        }

        /// <summary>
        /// Selects the current user and focuses the PasswordBox
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LoginPanelOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Preselects the logged-in user; if that leaves nothing selected, it falls back to the
            // first entry of Users, which leaves no selection when Users is empty.
            myUsersCombobox.SelectedValue = GuiData.Instance.UserManagement.CurrentUser;
            if (myUsersCombobox.SelectedValue == null)
                myUsersCombobox.SelectedValue = Users.FirstOrDefault();
            
            // Must run after the selection is set, because a later press decides between login and
            // logout from this caption.
            SetLoginLogoutButton();
            // Focus is queued on the dispatcher rather than set directly, so it runs after the
            // visibility change has been processed.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // focus on password textbox 
                myPasswordBox.Focus();
            }));
        }

        /// <summary>
        /// Login/Logout the selected user
        /// </summary>
        private void LogoutButtonPressed(object sender, RoutedEventArgs e)
        {
            bool successLogin = true;
            var selectedUser = myUsersCombobox.SelectedItem as UserConfigurationViewModel;
            if (selectedUser != null)
            {
                // The branch is chosen by comparing the caption with the localized logout text, so
                // it relies on SetLoginLogoutButton having run for the current selection.
                if ((string)myActionButton.Content == Gui.Resources.Resource.GuiLogoutButtonText)
                {
                    // Logout User
                    // At stations we first need to logout the target
                    if (GuiData.Instance.CurrentCommunication.IsConnected)
                    {
                        // A connected logout is sent to the target as a login with an empty name
                        // and the hash of an empty password; UserManagement.Logout is not called
                        // on this path.
                        GuiData.Instance.Project.CurrentStation.Communication.LoginTarget(string.Empty, 0, Encryption.GetHash(string.Empty), true);
                    }
                    else
                    {
                        GuiData.Instance.UserManagement.Logout();
                        Logger.Info("No Connection -> User is not logged in at target");
                    }
                }
                else
                {
                    // Login
                    if (GuiData.Instance.CurrentCommunication.IsConnected)
                    {
                        // Default users log in at the target with the same empty credentials used
                        // for logout; other users send their login name and the hash of the typed
                        // password.
                        if (selectedUser.IsDefault)
                        {
                            GuiData.Instance.Project.CurrentStation.Communication.LoginTarget(string.Empty, 0, Encryption.GetHash(string.Empty), true);
                        }
                        else
                        {
                            GuiData.Instance.Project.CurrentStation.Communication.LoginTarget(selectedUser.LoginName, byte.MaxValue,
                                Encryption.GetHash(myPasswordBox.Password), true);
                        }
                    }
                    else
                    {
                        // Offline, only the local user management checks the password; a failed
                        // check keeps the panel open with the typed password still in the box.
                        if (!GuiData.Instance.UserManagement.Login(selectedUser.UserName, myPasswordBox.Password))
                        {
                            successLogin = false;
                            MsgBox.Show(Gui.Resources.Resource.GuiWrongPasswordText);
                        }
                        Logger.Info("No Connection -> User is not logged in at target");
                    }
                }
            }
            else
            {
                Logger.Error("No user selected, no login/logout action done!");
            }
            // Only a failed offline login keeps the panel open; a missing selection and every
            // target call still close it.
            if(successLogin)
                OnClosed();
        }

        /// <summary>
        /// Called when closed
        /// </summary>
        private void OnClosed()
        {
            // Without a subscriber, closing has no effect.
            if (CloseLoginPanel != null)
                CloseLoginPanel();
        }

        /// <summary>
        /// Called when the selected user has been changed, updates the button
        /// </summary>
        private void SelectedUserChanged(object sender, SelectionChangedEventArgs e)
        {
            SetLoginLogoutButton();
            var combobox = sender as XComboBox;
            // The password box gets focus only when the change came from an open drop-down, so
            // selections made in code do not move focus.
            if (combobox != null && combobox.IsDropDownOpen)
            {
                myPasswordBox.Focus();
            }
        }

        /// <summary>
        /// Updates look of Logout Login button
        /// </summary>
        private void SetLoginLogoutButton()
        {
            var selectedUser = myUsersCombobox.SelectedItem as UserConfigurationViewModel;

            if (selectedUser != null)
            {
                // Logout is offered only when someone is logged in, the selected entry equals the
                // current user, and both password hashes match; otherwise the caption is Login.
                // With no selection, the caption keeps its previous value.
                if (GuiData.Instance.UserManagement.IsLoggedIn &&
                    selectedUser.Equals(GuiData.Instance.UserManagement.CurrentUser) &&
                    selectedUser.PasswordHash == GuiData.Instance.UserManagement.CurrentUser.PasswordHash)
                {
                    myActionButton.Content = Gui.Resources.Resource.GuiLogoutButtonText;
                }
                else
                {
                    myActionButton.Content = Gui.Resources.Resource.GuiLoginButtonText;
                }
            }
        }

        private void LoginPanelOnPreviewKeyUp(object sender, KeyEventArgs e)
        {
        }
    }
}
