/*
 * Shows the chapter tree of GuiData.Instance.Report and moves the report to whichever chapter
 * entry the user selects.
 */
using System.Windows.Controls;
using MeldaRo.Gui.ViewModels;
using System.Windows;

namespace MeldaRo.Gui.TreeViews
{
    public partial class ReportTreeView : UserControl
    {
        public ReportTreeView()
        {
            InitializeComponent();
            DataContext = GuiData.Instance.Report;
        }

        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var item = myTreeView.SelectedItem as ReportChapterEntry;
            if (item != null)
            {
                // Selections that are not ReportChapterEntry items are ignored.
                GuiData.Instance.Report.GotoChapter(item);
            }
        }
    }
}
