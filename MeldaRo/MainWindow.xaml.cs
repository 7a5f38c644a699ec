using System;
using System.ComponentModel;
using System.Windows.Input;
using MeldaRo.Gui;
using MeldaRo.ProjectConfiguration;

namespace MeldaRo
{
    /// <summary>The main window; it hosts the main view of the Gui part.</summary>
    public partial class MainWindow
    {
        private UserManagement myUserManagement;

        public MainWindow()
        {
            InitializeComponent();
            RegisterAtUserManagement();
            GuiData.Instance.ProjectChanged += RegisterAtUserManagement;
        }

        /// <summary>Closing the window is the Close command (it asks whether to save the changes, then ends the program);
        /// while the program ends, the command queued here no longer runs.</summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            e.Cancel = true;
            Dispatcher.BeginInvoke(new Action(() => ApplicationCommands.Close.Execute(null, this)));
        }

        /// <summary>Input in the main window keeps the logged-in user from the auto-logout of the project's user management.</summary>
        private void RegisterAtUserManagement()
        {
            myUserManagement?.UnRegisterWindow(this);
            myUserManagement = GuiData.Instance.UserManagement;
            myUserManagement.RegisterWindow(this);
        }
    }
}
