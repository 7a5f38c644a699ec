/*
 * Plain user control code-behind whose constructor only builds the element tree described in its
 * XAML, adding no behaviour.
 */
using System.Windows.Controls;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.UserControls.IoContainer
{
    /// <summary>
    /// Interaction logic for IoHardwareContainerUserControl.xaml
    /// </summary>
    [UsedImplicitly]
    public sealed partial class IoHardwareContainerUserControl : UserControl 
    {
        public IoHardwareContainerUserControl()
        {
            InitializeComponent();  
        }
    }
}
