using System.Windows;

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
