namespace MeldaRo.Gui.Views.Dialog
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using MeldaRo.Gui.Resources;
    using MeldaRo.Tools;

    /// <summary>
    /// Asks the update server (its address is a user setting) for a newer program or help version, shows the
    /// changelog, and downloads the update, either only saving it or starting it at once.
    /// </summary>
    public sealed partial class UpdateDialog
    {
        private readonly UpdateHelper myUpdateHelper = new UpdateHelper();

        private UpdateInformationReceivedEventArgs myUpdate;

        private bool myStartDownloadedFile;

        public UpdateDialog()
            : base(null)
        {
            InitializeComponent();
            myStatusText.Text = Resource.GuiUpdateDialogSearchingForUpdates;
            myUpdateHelper.UpdateInformationsReceived += OnUpdateInformationsReceived;
            myUpdateHelper.FileDownloadCompleted += OnFileDownloadCompleted;
            Closed += (sender, e) => myUpdateHelper.Dispose();
            myUpdateHelper.CheckForUpdatesAsync();
        }

        private void OnUpdateInformationsReceived(object sender, UpdateInformationReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Error))
            {
                myStatusText.Text = e.Error;
                return;
            }
            myUpdate = e;
            myStatusText.Text = Resource.GuiUpdateDialogSearchCompleted
                                + (e.NewVersionAvailable ? Resource.GuiUpdateDialogNewUpdateAvailable : Resource.GuiUpdateDialogNoUpdateAvailable);
            myVersionText.Text = string.Format("{0} {1}", Resource.GuiUpdateContent, e.Version);
            myChangelogButton.Visibility = string.IsNullOrEmpty(e.ChangeLogLink) ? Visibility.Collapsed : Visibility.Visible;
            Visibility download = e.NewVersionAvailable && !string.IsNullOrEmpty(e.DownloadURL) ? Visibility.Visible : Visibility.Collapsed;
            myDownloadButton.Visibility = download;
            myUpdateButton.Visibility = download;
        }

        private void OnChangelogClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(myUpdate.ChangeLogLink);
            }
            catch (Exception)
            {
                MsgBox.Show(Resource.GuiUpdateErrorShowingChangelog, Resource.GuiUpdateDialogHeader);
            }
        }

        private void OnDownloadClick(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.SaveFileDialog { FileName = DownloadFileName() };
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Download(dialog.FileName, false);
            }
        }

        private void OnUpdateClick(object sender, RoutedEventArgs e)
        {
            Download(Path.Combine(Path.GetTempPath(), DownloadFileName()), true);
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private string DownloadFileName()
        {
            return Path.GetFileName(new Uri(myUpdate.DownloadURL).LocalPath);
        }

        private void Download(string file, bool startDownloadedFile)
        {
            myStartDownloadedFile = startDownloadedFile;
            myDownloadButton.IsEnabled = false;
            myUpdateButton.IsEnabled = false;
            myProgress.Visibility = Visibility.Visible;
            myUpdateHelper.DownloadFileAsync(myUpdate.DownloadURL, file, percentage => myProgress.Value = percentage);
        }

        private void OnFileDownloadCompleted(object sender, DownloadCompletedEventArgs e)
        {
            myProgress.Visibility = Visibility.Collapsed;
            if (!e.IsDownloadCompleted)
            {
                myDownloadButton.IsEnabled = true;
                myUpdateButton.IsEnabled = true;
                MsgBox.Show(Resource.GuiUpdateErrorDownloading, Resource.GuiUpdateDialogHeader, MessageBoxButton.OK, MessageBoxImage.Error, e.ErrorText);
                return;
            }
            myStatusText.Text = e.AbsoluteFilePath;
            if (myStartDownloadedFile)
            {
                Process.Start(e.AbsoluteFilePath);
                Close();
            }
        }
    }
}
