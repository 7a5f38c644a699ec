/*
 * Module view code-behind whose only work is loading its XAML layout.
 */
using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.UserControls.Hardware
{
    [UsedImplicitly]
    public sealed partial class GatewayUserControl : ModuleBaseUserControl
    {
        public GatewayUserControl()
        {
            InitializeComponent();
        }
    }
}
