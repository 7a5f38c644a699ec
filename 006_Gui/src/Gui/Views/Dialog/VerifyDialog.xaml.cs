/*
 * Opens a verification dialog bound to a freshly refreshed report view model, sets DialogResult to
 * true when Verify is clicked, and disposes the report when the window closes.
 */
using System.Windows;
using DORTELIN.XControls;
using MeldaRo.Gui.ViewModels;

namespace MeldaRo.Gui.Views.Dialog
{
    public sealed partial class VerifyDialog
    {
        public VerifyDialog() : base(null)
        {
            InitializeComponent();
            // The project's report is marked dirty both before and after the refresh.
            GuiData.Instance.Project.IsReportDirty = true;
            Report = new ReportViewModel();
            DataContext = Report;
            Report.RefreshCommand.Execute(null);
            GuiData.Instance.Project.IsReportDirty = true;
        }

        internal ReportViewModel Report { get; private set; }

        private void VerifyClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void VerifyDialogOnClosed(object sender, System.EventArgs e)
        {
            Report.Dispose();
        }
    }
}
