using System.Windows.Controls;

namespace MeldaRo.Gui.Views.Header
{
    /// <summary>
    ///     The header of the hardware view; the view has no commands of its own there.
    /// </summary>
    internal sealed partial class HardwareViewHeader : UserControl
    {
        public HardwareViewHeader()
        {
            InitializeComponent();
        }
    }
}
