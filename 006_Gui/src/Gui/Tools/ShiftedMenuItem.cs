/*
 * A context menu item that takes its style from the ContextMenuItemStyle resource. It is visible
 * only if left Shift is held at the moment it loads.
 */
using System.Windows;
using System.Windows.Input;

namespace MeldaRo.Gui.Tools
{
    using System.Windows.Controls;

    public class ShiftedMenuItem : MenuItem
    {
        public ShiftedMenuItem()
        {
            Style = FindResource( "ContextMenuItemStyle" ) as Style;

            Loaded += ( sender, args ) =>
            {
                // Visibility is decided once per Loaded event and does not follow later Shift
                // presses.
                Visibility = Keyboard.IsKeyDown( Key.LeftShift ) ? Visibility.Visible : Visibility.Collapsed;
            };
        }
    }
}
