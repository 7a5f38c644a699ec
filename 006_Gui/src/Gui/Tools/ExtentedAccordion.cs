/*
 * An Accordion that swallows a double click unless SelectedIndex still equals the index recorded
 * at the last left-button release, so a double click that changes the selection has no further
 * effect.
 */
using System.Windows.Input;

namespace MeldaRo.Gui.Tools
{
    using System.Windows.Controls;

    internal sealed class ExtentedAccordion : Accordion
    {
        private int myCurrentIndex;

        protected override void OnPreviewMouseDoubleClick( MouseButtonEventArgs mouseButtonEventArgs )
        {
            if( myCurrentIndex != SelectedIndex )
            {
                // Base is still called below, but with Handled already set to true.
                mouseButtonEventArgs.Handled = true;
            }
            base.OnPreviewMouseDoubleClick( mouseButtonEventArgs );
        }

        protected override void OnPreviewMouseLeftButtonUp( MouseButtonEventArgs mouseButtonEventArgs )
        {
            myCurrentIndex = SelectedIndex;
            base.OnPreviewMouseLeftButtonUp( mouseButtonEventArgs );
        }
    }
}
