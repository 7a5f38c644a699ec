/*
 * Lets the user add, duplicate, delete, edit, import and export user accounts on a working list,
 * and writes that list back to the user management only when OK is pressed. ShowDialog fills the
 * static UsersLocalCopy from the project's users, marks the project as not initialized and selects
 * the current user before opening the window. The static commands and the handlers then change
 * only UsersLocalCopy. OnOK commits it through UpdateUserList and sets the project initialized
 * again. Any other close asks for confirmation and either drops the edits or keeps the window
 * open.
 */
namespace MeldaRo.Gui.Views.Dialog
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;

    using MeldaRo.Global.Contracts;
    using MeldaRo.Gui.Tools;
    using MeldaRo.ProjectConfiguration;
    using MeldaRo.Tools;

    using Forms = System.Windows.Forms;
    using DORTELIN.XControls;

    /// <summary>
    /// Interaktionslogik für UserManagerDialog.xaml
    /// </summary>
    sealed partial class UserManagerDialog : ModalWindow
    {
        /// <summary>
        /// Adding is allowed while the grid holds fewer than MaxUserCount rows and the current
        /// project is not connected.
        /// </summary>
        public static readonly RelayCommand<DataGrid> AddUser = new RelayCommand<DataGrid>(OnAddUser,
            usersGrid => usersGrid != null && usersGrid.Items.Count < MaxUserCount
                         && !Project.CurrentProject.IsConnected);

        /// <summary>
        /// Default users cannot get a new password.
        /// </summary>
        public static readonly RelayCommand<UserConfigurationViewModel> ChangePassword = new RelayCommand<UserConfigurationViewModel>(OnChangePassword, user => user != null && user.IsDefault == false);

        /// <summary>
        /// The signed-in user and default users cannot be deleted; CompareTo returning 0 identifies
        /// the current user.
        /// </summary>
        public static readonly RelayCommand<UserConfigurationViewModel> DeleteUser = new RelayCommand<UserConfigurationViewModel>(OnDeleteUser,
            user => user != null && GuiData.Instance.UserManagement.CurrentUser.CompareTo(user) != 0 && user.IsDefault == false);

        /// <summary>
        /// Duplicating needs a selected row and room below MaxUserCount.
        /// </summary>
        public static readonly RelayCommand<DataGrid> DuplicateUser = new RelayCommand<DataGrid>(OnDuplicateUser,
            usersGrid => usersGrid != null && usersGrid.Items.Count < MaxUserCount && usersGrid.SelectedItem != null);

        private const short MaxUserCount = 20;

        /// <summary>
        /// Set only by OnOK, so the closing handler can tell a commit from any other way of
        /// closing.
        /// </summary>
        private bool myIsOkFlag = false;

        public UserManagerDialog()
            : base(null)
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        /// <summary>
        /// Static so the static command handlers can reach it; it holds the working list of the
        /// dialog being shown and is reassigned on each ShowDialog.
        /// </summary>
        public static ObservableCollection<UserConfigurationViewModel> UsersLocalCopy { get; set; }

        public void ShowDialog()
        {
            // The grid edits UsersLocalCopy; the user management is only updated through
            // UpdateUserList in OnOK.
            UsersLocalCopy = GenericListCopier<ObservableCollection<UserConfigurationViewModel>, UserConfigurationViewModel>.CopyIList(GuiData.Instance.Project.Users);

            // Stays false until OK or a confirmed cancel sets it back to true.
            GuiData.Instance.Project.IsInitialized = false;

            // Matched by exact user name; if none matches, nothing is preselected.
            UserConfigurationViewModel currentUser = UsersLocalCopy.FirstOrDefault(user => user.UserName.Equals(GuiData.Instance.UserManagement.CurrentUser.UserName));

            if (currentUser != null)
            {
                currentUser.IsCurrentUser = true;
                this.myUsersGrid.SelectedItem = currentUser;
            }

            base.ShowDialog();
        }

        private static void OnAddUser(DataGrid grid)
        {
            var addUserDialog = new AddUserDialog();

            bool? dialogResult = addUserDialog.ShowDialog();

            // A false or null result from the add dialog leaves the list unchanged.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                var userConfig = new UserConfigurationViewModel(addUserDialog.UserName, addUserDialog.Password, "FootUserDefinedDark", new ProjectConfiguration.Target.User.UserRights());
                // Names are compared with ==, so the check is ordinal and case-sensitive; on a
                // clash the error is shown and the add dialog reopens by calling this method
                // again, until a free name is entered or the dialog is cancelled.
                if (UsersLocalCopy.Any(existing => existing.UserName == userConfig.UserName))
                {
                    MeldaRoError.Create(ErrorTypes.UserNameAlreadyUsedText, userConfig.UserName).Show();

                    OnAddUser(grid);

                    return;
                }

                UsersLocalCopy.Add(userConfig);

                grid.SelectedItem = userConfig;
            }
        }

        private static void OnChangePassword(UserConfigurationViewModel selectedUser)
        {
            if (selectedUser != null)
            {
                var dialog = new EditPasswordDialog(selectedUser.PasswordHash);

                dialog.ShowDialog();

                // Only an accepted dialog replaces the stored hash; the dialog was given the old
                // hash.
                if (dialog.DialogResult != null && (bool)dialog.DialogResult)
                {
                    selectedUser.PasswordHash = dialog.PasswordHash;
                }
            }
        }

        private static void OnDeleteUser(UserConfigurationViewModel user)
        {
            // Removal happens only after the user confirms with Yes.
            if (MsgBox.Show(String.Format(Gui.Resources.Resource.GuiDeleteUserQuestion, user.UserName), Gui.Resources.Resource.GuiDeleteUser, MessageBoxButton.YesNo, MessageBoxImage.Question)
                == MessageBoxResult.Yes)
            {
                UsersLocalCopy.Remove(user);
            }
        }

        private static void OnDuplicateUser(DataGrid grid)
        {
            UserConfigurationViewModel selectedUser = grid.SelectedItem as UserConfigurationViewModel;

            if (selectedUser != null)
            {
                // The clone is renamed below and IsDefault is cleared, so a copy of a default user
                // can still have its password changed and be deleted.
                var newUser = (UserConfigurationViewModel)selectedUser.Clone();

                String copyNumberText = String.Empty;
                int copyNumber = 1;
                // An existing addendum and everything after it are cut off first, so duplicating a
                // duplicate does not stack addenda.
                if (newUser.UserName.Contains(Gui.Resources.Resource.GuiDuplicateUserAddendum))
                {
                    newUser.UserName = newUser.UserName.Remove(newUser.UserName.IndexOf(Gui.Resources.Resource.GuiDuplicateUserAddendum, StringComparison.Ordinal));
                }

                // Tries name plus addendum, then adds " (2)", " (3)" and so on until no user has
                // that name; e.g. with Alice and Alice plus addendum taken, the first pass sets
                // copyNumber to 2 and the result is Alice plus addendum plus " (2)".
                while (UsersLocalCopy.Any(user => user.UserName == String.Format("{0}{1}{2}", newUser.UserName, Gui.Resources.Resource.GuiDuplicateUserAddendum, copyNumberText)))
                {
                    copyNumberText = " (" + (++copyNumber).ToString(CultureInfo.InvariantCulture) + ")";
                }

                newUser.UserName = String.Format("{0}{1}{2}", newUser.UserName, Gui.Resources.Resource.GuiDuplicateUserAddendum, copyNumberText);

                newUser.IsDefault = false;
                UsersLocalCopy.Add(newUser);

                grid.SelectedItem = newUser;
            }
        }

        private void OnExport(object sender, RoutedEventArgs e)
        {
            var dlg = new Forms.SaveFileDialog { Filter = FileConstants.FileFilterUserConfig };

            if (Forms.DialogResult.OK == dlg.ShowDialog())
            {
                // Each user's GuiConfiguration element becomes a child of a Users root, the shape
                // OnImport reads back.
                var export = new System.Xml.Linq.XElement("Users");

                foreach (UserConfigurationViewModel user in UsersLocalCopy)
                {
                    export.Add(user.GuiConfiguration);
                }

                var save = new System.Xml.Linq.XDocument(export);
                save.Save(dlg.FileName);
            }
        }

        private void OnGotFocusSelectAll(object sender, RoutedEventArgs e)
        {
            XTextBox box = sender as XTextBox;

            if (box != null)
            {
                box.SelectAll();
            }
        }

        private void OnImport(object sender, RoutedEventArgs e)
        {
            var dlg = new Forms.OpenFileDialog { Filter = FileConstants.FileFilterUserConfig };

            if (Forms.DialogResult.OK == dlg.ShowDialog())
            {
                try
                {
                    // The reader rejects DTDs and resolves no external resources.
                    var readerSettings = new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };
                    System.Xml.Linq.XElement import;
                    using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(dlg.FileName, readerSettings))
                    {
                        import = System.Xml.Linq.XDocument.Load(reader).Root;
                    }

                    var duplicates = new StringBuilder();

                    if (import != null)
                    {
                        // Each child of the root becomes a user through the GuiConfiguration
                        // setter; a user whose name exactly matches an existing one is skipped and
                        // listed.
                        foreach (UserConfigurationViewModel user in from element in import.Elements() select new UserConfigurationViewModel { GuiConfiguration = element })
                        {
                            if (UsersLocalCopy.All(existing => existing.UserName != user.UserName))
                            {
                                UsersLocalCopy.Add(user);
                            }
                            else
                            {
                                duplicates.AppendLine("- " + user.UserName);
                            }
                        }
                    }

                    // The skipped names are reported together in one message after the loop.
                    if (!string.IsNullOrEmpty(duplicates.ToString()))
                    {
                        MeldaRoError.Create(ErrorTypes.UsersNotImportedDialog, duplicates).Show();
                    }
                }
                catch (Exception)
                {
                    // Any failure while reading or building users shows one generic import error;
                    // users added before the failure remain in the list.
                    ErrorExtensionMethods.Show(ErrorTypes.ErrorImportUsers);
                }
            }
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // The flag lets UserManagerDialogOnClosing skip the unsaved-changes question when
            // Close is called below.
            this.myIsOkFlag = true;
            GuiData.Instance.Project.IsInitialized = true;
            GuiData.Instance.UserManagement.UpdateUserList(UsersLocalCopy);
            this.Close();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the selected row is the current user, the password box is enabled, and the
            // change-user box is disabled if that user has EditUser (otherwise it keeps its
            // state). Any other row enables both only for a current user with EditUser.
            if (GuiData.Instance.UserManagement.CurrentUser.CompareTo(this.myUsersGrid.SelectedItem) == 0)
            {
                this.myPassword.IsEnabled = true;

                if (GuiData.Instance.UserManagement.CurrentUser.EditUser)
                {
                    this.myChangeUserCheckBox.IsEnabled = false;
                }
            }
            else
            {
                this.myChangeUserCheckBox.IsEnabled = GuiData.Instance.UserManagement.CurrentUser.EditUser;
                this.myPassword.IsEnabled = GuiData.Instance.UserManagement.CurrentUser.EditUser;
            }
        }

        private void UserManagerDialogOnClosing(object sender, CancelEventArgs e)
        {
            // Closing without OK asks whether to discard; Yes restores IsInitialized and lets the
            // window close, No sets Cancel and keeps the window open with the edits.
            if (!this.myIsOkFlag)
            {
                if (MsgBox.Show(Gui.Resources.Resource.GuiUnsavedChangesText, Gui.Resources.Resource.GuiCancel, MessageBoxButton.YesNo, MessageBoxImage.Question)
                    == MessageBoxResult.Yes)
                {
                    GuiData.Instance.Project.IsInitialized = true;
                    return;
                }

                e.Cancel = true;
            }
        }
    }
}
