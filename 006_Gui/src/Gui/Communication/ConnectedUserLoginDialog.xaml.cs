namespace MeldaRo.Gui.Communication
{
    /// <summary>
    /// The login to the connected device: the <see cref="Views.Dialog.LoginPanel"/> with the device's users; closes
    /// when the panel is done or the connection ends.
    /// </summary>
    internal sealed partial class ConnectedUserLoginDialog
    {
        public ConnectedUserLoginDialog()
        {
            InitializeComponent();
            myLoginPanel.Users = GuiData.Instance.CurrentCommunication.Users;
            myLoginPanel.CloseLoginPanel += Close;
        }
    }
}
