using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.UserControls
{
    /// <summary>
    /// A hardware input or output placed on a logic page: its name and icon, coloured by direction and safety, and its
    /// port on the side where it is connected.
    /// </summary>
    [UsedImplicitly]
    public sealed partial class LogicIoCustomControl
    {
        public LogicIoCustomControl()
        {
            InitializeComponent();
        }
    }
}
