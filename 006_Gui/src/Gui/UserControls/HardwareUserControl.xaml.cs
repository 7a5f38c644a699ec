namespace MeldaRo.Gui.UserControls
{
    /// <summary>
    /// The view of a station: its hardware modules side by side in their order, each in its own control; modules
    /// dropped here are added to the station or moved to the drop place.
    /// </summary>
    public sealed partial class HardwareUserControl
    {
        public HardwareUserControl()
        {
            InitializeComponent();
        }
    }
}
