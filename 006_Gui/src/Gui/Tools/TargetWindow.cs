/*
 * A modal window that needs a live connection. ShowDialog returns false without showing anything
 * while GuiData's current communication is not connected. The window closes itself when
 * IsConnected reports false, and it unsubscribes from that event when closed.
 */
namespace MeldaRo.Gui.Tools
{
    using System;
    using System.ComponentModel;
    using Views;

    public abstract class TargetWindow : ModalWindow
    {
        protected TargetWindow( System.Windows.Window owner = null )
            : base( owner )
        {
            GuiData.Instance.CurrentCommunication.PropertyChanged += SettingsOnPropertyChanged;
        }

        public override bool? ShowDialog()
        {
            //Verbindung hergestellt?
            if( !GuiData.Instance.CurrentCommunication.IsConnected )
            {
                return false;
            }

            // Passes on to ModalWindow.ShowDialog, which also dims the other windows.
            return base.ShowDialog();
        }

        protected override void OnClosed( EventArgs e )
        {
            GuiData.Instance.CurrentCommunication.PropertyChanged -= SettingsOnPropertyChanged;
            base.OnClosed( e );
        }

        private void SettingsOnPropertyChanged( object sender, PropertyChangedEventArgs args )
        {
            // Only an IsConnected change that leaves the connection down closes the window; other
            // property changes are ignored.
            if( args.PropertyName == "IsConnected" && !GuiData.Instance.CurrentCommunication.IsConnected )
                Close();
        }
    }
}
