/*
 * Code-behind for a settings panel in which each click handler either opens a modal dialog or acts
 * on the shared singletons UserConfiguration.Instance and GuiData.Instance. Export and import use
 * Windows Forms file dialogs filtered by FileConstants.FileFilterUserSettings and pass the chosen
 * path to UserConfiguration.Instance. Only import failures are caught and shown to the user. The
 * layout handlers run commands on GuiData.Instance.Settings.Dock. Restoring the default layout
 * sets UseDefaultLayout before the load command runs, so the flag is already set when the layout
 * loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Views.Dialog
{
    /// <summary>
    /// Interaktionslogik für MainMenuSettingsPanel.xaml
    /// </summary>
    public partial class MainMenuSettingsPanel : System.Windows.Controls.UserControl
    {
        public MainMenuSettingsPanel()
        {
            InitializeComponent();
        }

        #region Events
        private void OnClickExport(object sender, RoutedEventArgs e)
        {
            // SaveFileDialog comes from System.Windows.Forms, so ShowDialog returns a
            // DialogResult. Cancelling skips the export, and exceptions thrown by Export are not
            // caught here.
            var dlg = new SaveFileDialog { Filter = FileConstants.FileFilterUserSettings };
            if (DialogResult.OK == dlg.ShowDialog())
            {
                UserConfiguration.Instance.Export(dlg.FileName);
            }
        }

        private void OnClickGeneral(object sender, RoutedEventArgs e)
        {
            var view = new SettingsDialog();
            view.ShowDialog();
        }

        private void OnClickImport(object sender, RoutedEventArgs args)
        {
            var dlg = new OpenFileDialog { Filter = FileConstants.FileFilterUserSettings };
            if (DialogResult.OK == dlg.ShowDialog())
            {
                try
                {
                    UserConfiguration.Instance.Import(dlg.FileName);
                }
                catch (Exception ex)
                {
                    // The error box shows only the exception's message, with an empty title and no
                    // owner, and then the handler returns.
                    MsgBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Error, "", MessageBoxResult.None, null, false);
                } 
            }

        }

        private void OnClickLanguage(object sender, RoutedEventArgs e)
        {
            var view = new LanguageSelectionDialog();
            view.ShowDialog();
        }

        private void OnClickTagnames(object sender, RoutedEventArgs e)
        {
            var view = new TagNameSettingsDialog();
            view.ShowDialog();
        }

        private void OnClickReportFrontPage(object sender, RoutedEventArgs e)
        {
            // The dialog gets the configuration's ReportFrontPage object as its DataContext.
            var window = new ReportFrontPageDialog
                                         {
                                             DataContext = UserConfiguration.Instance.ReportFrontPage
                                         };
            window.ShowDialog();
        }

        private void OnStoreLayout_Click(object sender, RoutedEventArgs e)
        {
            // Both layout commands are executed with a null parameter and are not checked with
            // CanExecute first.
            GuiData.Instance.Settings.Dock.SaveLayoutCommand.Execute(null);
        }

        private void OnRestoreDefaultLayout_Click(object sender, RoutedEventArgs e)
        {
            UserConfiguration.Instance.UseDefaultLayout = true;
            GuiData.Instance.Settings.Dock.LoadLayoutCommand.Execute(null);
        }
        #endregion
    }
}
