namespace MeldaRo.Gui.GatewayViews
{
    /// <summary>
    /// The settings of a Modbus TCP gateway: its send and receive registers and the PLC it talks to.
    /// </summary>
    public sealed partial class ModbusSettingsView
    {
        public ModbusSettingsView()
        {
            InitializeComponent();
        }
    }
}
