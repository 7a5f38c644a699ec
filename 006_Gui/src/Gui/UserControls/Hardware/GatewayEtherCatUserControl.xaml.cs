/*
 * Code-behind for a module view that adds nothing beyond loading its XAML-defined layout.
 */
using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.UserControls.Hardware
{

    [UsedImplicitly]
    public sealed partial class GatewayEtherCatUserControl : ModuleBaseUserControl
    {
        public GatewayEtherCatUserControl()
        {
            InitializeComponent();
        }
    }
}
