// Stand-in for System.Windows.Controls.Accordion of the WPF Toolkit (no package registry serves it), written from
// its callers in 006 (ExtentedAccordion, HardwareConfigurationTreeView, LogicTreeView): an items control that
// knows which of its items is selected (opened). It shows its items like a plain ItemsControl.
namespace System.Windows.Controls
{
    public class Accordion : ItemsControl
    {
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int), typeof(Accordion), new FrameworkPropertyMetadata(-1));

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }
    }
}
