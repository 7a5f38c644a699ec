/*
 * Hosts a filter text box bound to the shared FilterLocator service and an accordion whose layout
 * is recomputed whenever the control is resized.
 */
using System.Windows;
using System.Windows.Controls;
using MeldaRo.Tools;
using MeldaRo.Gui.Tools;
using MeldaRo.ObjectRepository;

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
            // Must follow InitializeComponent, which creates myFilterTextBox.
            this.myFilterTextBox.DataContext = Locator.GetService<FilterLocator>();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Measures against a zero size, then UpdateLayout runs a layout pass so the accordion
            // adapts to the new size.
            this.myAccordion.Measure(new Size());
            this.myAccordion.UpdateLayout();
        }

}
}
