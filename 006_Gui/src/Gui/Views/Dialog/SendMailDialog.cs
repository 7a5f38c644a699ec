using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using MeldaRo.Gui.Resources;

namespace MeldaRo.Gui.Views.Dialog
{
    public partial class SendMailDialog
    {
        public SendMailDialog() : base(null)
        {
            InitializeComponent();
        }

        public bool ShouldSendProjectFile
        {
            get { return mySendProjectFile.IsChecked == true; }
        }

        public bool ShouldSendReport
        {
            get { return mySendReport.IsChecked == true; }
        }

        /// <summary>
        /// Writes the chosen files (report as PDF, project file) into a temporary folder and opens a support mail
        /// in the default mail program (mailto:, which carries no attachments): its text names the files, and the
        /// folder is shown so that they can be attached.
        /// </summary>
        public void SendMail()
        {
            string folder = Path.Combine(Path.GetTempPath(), "meldaRoSupport");
            Directory.CreateDirectory(folder);
            string name = Path.GetFileNameWithoutExtension(GuiData.Instance.CurrentFileName);
            var files = new List<string>();
            if (ShouldSendReport)
            {
                files.Add(Path.Combine(folder, name + ".pdf"));
                GuiData.Instance.Report.Save(files[files.Count - 1]);
            }
            if (ShouldSendProjectFile)
            {
                files.Add(Path.Combine(folder, name + ".spf"));
                GuiData.Instance.Project.SaveProject(files[files.Count - 1]);
            }
            string body = Resource.GuiSendMailContent + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, files);
            Process.Start(string.Format("mailto:{0}?subject={1}&body={2}", Resource.GuiSupportMailAddress,
                Uri.EscapeDataString(Resource.GuiSendMailSubject), Uri.EscapeDataString(body)));
            if (files.Count > 0)
            {
                Process.Start("explorer.exe", "/select,\"" + files[0] + "\"");
            }
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
