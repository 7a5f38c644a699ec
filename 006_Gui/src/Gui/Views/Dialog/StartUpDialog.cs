/*
 * Start-up window that offers three ways to begin: a new project, a project chosen through a file
 * dialog, or one picked from the recent-projects list. Every route closes the window. The
 * new-project and recent-list routes first store the "show at start-up" checkbox in the user
 * configuration. The two open routes then pass the file path to the GuiData project loader.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MeldaRo.Tools;
using FileConstants = MeldaRo.Tools.FileConstants;
using Resource = MeldaRo.Gui.Resources.Resource;

namespace MeldaRo.Gui.Views.Dialog
{
    public partial class StartUpDialog
    {
        /// <summary>
        /// Sets the checkbox from the stored setting and binds the recent list only to entries
        /// whose lower-cased extension is ".spf", so "X.SPF" is also listed.
        /// </summary>
        public StartUpDialog() : base(null)
        {
            InitializeComponent();
            myShowStartUpDialog.IsChecked = UserConfiguration.Instance.ShowStartDialog;

            //binding
            myRecentProjects.DataContext = UserConfiguration.Instance.RecentProjects.Where(@file => System.IO.Path.GetExtension(@file.FileName).ToLower() == ".spf");
        }

        private void ChooseProjectOnClick(object sender, RoutedEventArgs e)
        {
            var fileDialog = new System.Windows.Forms.OpenFileDialog {Filter = FileConstants.FileFilterProjectFile};
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Close();
                GuiData.Instance.LoadProject(fileDialog.FileName, false);
            }
        }

        private void NewProjectClicked(object sender, RoutedEventArgs e)
        {
            SaveConfigurationAndClose();
        }

        private void OnDragWindow(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void RecentProjectsOnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // The window is closed and the setting saved even when the selection is not a
            // FileWrapper; a project is loaded only when one is.
            var project = myRecentProjects.SelectedValue as FileWrapper;
            SaveConfigurationAndClose();
            if (project != null)
            {
                GuiData.Instance.LoadProject(project.FilePath, false);
            }
        }

        private void SaveConfigurationAndClose()
        {
            // IsChecked is a nullable bool, so a null state leaves the stored setting unchanged.
            if(myShowStartUpDialog.IsChecked != null)
                UserConfiguration.Instance.ShowStartDialog = myShowStartUpDialog.IsChecked.Value;
            Close();
        }
    }
}
