/*
 * Code-behind for the report view header; the constructor loads the XAML layout, and the
 * visibility-changed handler takes no action.
 */
using System.Windows;
using System.Windows.Controls;

namespace MeldaRo.Gui.Views.Header
{
    /// <summary>
    ///     Interaction logic for ReportViewHeader.xaml
    /// </summary>
    internal sealed partial class ReportViewHeader : UserControl
    {
        public ReportViewHeader()
        {
            InitializeComponent();
        }

        private void ReportViewHeaderOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
