namespace MeldaRo.Gui.GatewayViews
{
    /// <summary>
    /// The settings of a PROFINET gateway: the address ranges of its send and receive data blocks.
    /// </summary>
    public sealed partial class ProfinetSettingsView
    {
        public ProfinetSettingsView()
        {
            InitializeComponent();
        }
    }
}
