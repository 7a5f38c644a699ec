using System.Windows.Controls;

namespace MeldaRo.Gui.Views.Header
{
    /// <summary>
    ///     The header of the overview view; the view has no commands of its own there.
    /// </summary>
    internal sealed partial class OverviewViewHeader : UserControl
    {
        public OverviewViewHeader()
        {
            InitializeComponent();
        }
    }
}
