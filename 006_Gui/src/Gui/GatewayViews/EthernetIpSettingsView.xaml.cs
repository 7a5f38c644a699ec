namespace MeldaRo.Gui.GatewayViews
{
    /// <summary>
    /// The settings of an EtherNet/IP gateway: its assemblies and its send and receive data sets with their tag files.
    /// </summary>
    public sealed partial class EthernetIpSettingsView
    {
        public EthernetIpSettingsView()
        {
            InitializeComponent();
        }
    }
}
