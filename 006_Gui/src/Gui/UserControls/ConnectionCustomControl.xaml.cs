using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.UserControls
{
    /// <summary>
    /// A connection on a logic page: the path of a part of a connection (or of a connection while one of its segments
    /// is dragged), drawn from its points relative to its position, with a dot where connections branch.
    /// </summary>
    [UsedImplicitly]
    public sealed partial class ConnectionCustomControl
    {
        public ConnectionCustomControl()
        {
            InitializeComponent();
        }
    }
}
