using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.ProjectConfiguration
{
    /// <summary>
    /// The user logged in at a project (<see cref="Project.UserManagement"/>): <see cref="CurrentUser"/> is one of the
    /// project's <see cref="Project.Users"/> (or, while connected, one of the controller's users), the default user
    /// without password when nobody is logged in. Logs a user out after the configured time without input in the
    /// registered windows (<see cref="UserConfiguration.IsAutoLogoutEnabled"/>) and reports it with
    /// <see cref="AutoLoggedOut"/>.
    /// </summary>
    public sealed class UserManagement : INotifyPropertyChanged
    {
        private readonly Project myProject;
        private readonly DispatcherTimer myAutoLogoutTimer = new DispatcherTimer();
        private UserConfigurationViewModel myCurrentUser;

        public UserManagement(Project project)
        {
            myProject = project;
            project.UserManagement = this;
            myAutoLogoutTimer.Tick += AutoLogoutTimerOnTick;
            Logout();
        }

        public event EventHandler AutoLoggedOut;

        public event PropertyChangedEventHandler PropertyChanged;

        public UserConfigurationViewModel CurrentUser
        {
            get { return myCurrentUser; }
            private set
            {
                myCurrentUser = value;
                RestartAutoLogoutTimer();
                OnPropertyChanged(nameof(CurrentUser));
                OnPropertyChanged(nameof(IsLoggedIn));
            }
        }

        public bool IsLoggedIn => !CurrentUser.IsDefault;

        /// <summary>Logs in a user without password check (a user of the controller, checked by the controller).</summary>
        public void Login(UserConfigurationViewModel user)
        {
            CurrentUser = user;
        }

        /// <summary>Logs in the project's user of that name if the password is right.</summary>
        public bool Login(string userName, string password)
        {
            var user = myProject.Users.FirstOrDefault(projectUser => projectUser.UserName == userName);
            if (user == null || !(user.IsDefault || user.IsPasswordCorrect(password)))
            {
                return false;
            }

            CurrentUser = user;
            return true;
        }

        public void Logout()
        {
            CurrentUser = DefaultUser;
        }

        /// <summary>Goes back to the project's own user after a controller's user was logged in: the same user with the same password, else the default user.</summary>
        public void CheckUser()
        {
            CurrentUser = myProject.Users.FirstOrDefault(user => user.Equals(CurrentUser) && user.PasswordHash == CurrentUser.PasswordHash) ?? DefaultUser;
        }

        /// <summary>Takes the users edited in the user manager as the project's users; the current user stays logged in if kept.</summary>
        public void UpdateUserList(IEnumerable<UserConfigurationViewModel> users)
        {
            string currentUserName = CurrentUser.UserName;
            var newUsers = users.ToList();
            myProject.Users.Clear();
            foreach (var user in newUsers)
            {
                user.IsCurrentUser = false;
                myProject.Users.Add(user);
            }

            myProject.IsProjectDirty = true;
            CurrentUser = myProject.Users.FirstOrDefault(user => user.UserName == currentUserName) ?? DefaultUser;
        }

        public void RegisterWindow(Window window)
        {
            window.PreviewKeyDown += OnUserInput;
            window.PreviewMouseDown += OnUserInput;
            window.PreviewMouseMove += OnUserInput;
        }

        public void UnRegisterWindow(Window window)
        {
            window.PreviewKeyDown -= OnUserInput;
            window.PreviewMouseDown -= OnUserInput;
            window.PreviewMouseMove -= OnUserInput;
        }

        private UserConfigurationViewModel DefaultUser =>
            myProject.Users?.FirstOrDefault(user => user.IsDefault) ?? UserConfigurationViewModel.CreateDefaultUser();

        private void OnUserInput(object sender, EventArgs eventArgs)
        {
            RestartAutoLogoutTimer();
        }

        private void RestartAutoLogoutTimer()
        {
            myAutoLogoutTimer.Stop();
            if (IsLoggedIn && UserConfiguration.Instance.IsAutoLogoutEnabled)
            {
                myAutoLogoutTimer.Interval = TimeSpan.FromMinutes(UserConfiguration.Instance.AutoLogOutInterval);
                myAutoLogoutTimer.Start();
            }
        }

        private void AutoLogoutTimerOnTick(object sender, EventArgs eventArgs)
        {
            myAutoLogoutTimer.Stop();
            if (myProject.IsConnected)
            {
                myProject.CurrentStation?.Communication?.LoginTarget(string.Empty, 0, Encryption.GetHash(string.Empty), true);
            }

            Logout();
            AutoLoggedOut?.Invoke(this, EventArgs.Empty);
        }

        [NotifyPropertyChangedInvocator]
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
