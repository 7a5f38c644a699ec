/*
 * Code-behind for a module view that shows its service menu only while left Shift is held as the
 * context menu opens.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.UserControls.Hardware
{

    [UsedImplicitly]
    public sealed partial class CpuUserControl : ModuleBaseUserControl
    {
        public CpuUserControl()
        {
            InitializeComponent();
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            bool lShiftDown = Keyboard.IsKeyDown(Key.LeftShift);
            // Collapsed, not Hidden, so the entry takes no menu space.
            myServiceMenu.Visibility = lShiftDown ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
