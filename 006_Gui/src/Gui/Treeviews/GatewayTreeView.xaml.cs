using System.Windows;
using System.Windows.Controls;
using MeldaRo.Gui.Tools;

namespace MeldaRo.Gui.TreeViews
{
    /// <summary>
    /// Interaction logic for GatewayTreeView.xaml
    /// </summary>
    public sealed partial class GatewayTreeView : UserControl
    {

        public GatewayTreeView()
        {
            this.InitializeComponent();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.myAccordion.Measure(new Size());
            this.myAccordion.UpdateLayout();
        }

}
}
