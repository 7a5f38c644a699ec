/*
 * Code-behind for a user control that only constructs its XAML-defined content and adds no logic
 * of its own.
 */
using System.Windows.Controls;

namespace MeldaRo.Gui.UserControls.IoContainer
{
    /// <summary>
    /// Interaction logic for IoModuleContainerUserControl.xaml
    /// </summary>
    public sealed partial class IoModuleContainerUserControl : UserControl
    {
        public IoModuleContainerUserControl()
        {
            InitializeComponent();
        }
    }
}
