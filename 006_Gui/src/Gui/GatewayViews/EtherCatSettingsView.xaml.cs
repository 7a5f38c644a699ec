namespace MeldaRo.Gui.GatewayViews
{
    /// <summary>
    /// The settings of an EtherCAT gateway: its device name.
    /// </summary>
    public sealed partial class EtherCatSettingsView
    {
        public EtherCatSettingsView()
        {
            InitializeComponent();
        }
    }
}
