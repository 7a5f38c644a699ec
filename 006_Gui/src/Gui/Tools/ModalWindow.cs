/*
 * A base window for modal dialogs. It centres on its owner, which defaults to the main window, and
 * hides its minimize and maximize buttons. While it is shown modally, all other application
 * windows are dimmed and blurred. It registers with user management on creation and closes itself
 * on an automatic logout. OnClosed undoes the registration and the subscription, then activates
 * the main window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace MeldaRo.Gui.Tools
{
    using System;

    public class ModalWindow : Window
    {
        //HIDE MINIMIZE & MAXIMIZE BUTTONS
        private const int GwlStyle = -16,
            WsMaximize = 0x10000,
            WsMinimize = 0x20000;

        protected ModalWindow( Window owner = null )
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Without an explicit owner the dialog is owned by and centred on the application's
            // main window.
            Owner = owner ?? Application.Current.MainWindow;
            Icon = new BitmapImage( new Uri( "pack://application:,,,/Gui;component/Resources/App.png" ) );
            ShowInTaskbar = false;
            Background = FindResource( "ApplicationBackgroundBrush" ) as Brush;
            // Subscribed here and unsubscribed in OnClosed, so the dialog closes itself if the
            // user is logged out automatically.
            GuiData.Instance.UserManagement.AutoLoggedOut += UserManagementOnAutoLoggedOut;

            GuiData.Instance.UserManagement.RegisterWindow( this );
            // The window handle exists only once the window is loaded. The style bits are cleared
            // then, using the two flags defined above.
            Loaded += ( sender, args ) =>
            {
                //Hide minimize and maximize buttons
                var hwnd = new WindowInteropHelper( this ).Handle;
                var value = GetWindowLong( hwnd, GwlStyle );

                SetWindowLong( hwnd, GwlStyle, ( value & ~WsMaximize & ~WsMinimize ) );
            };
        }

        private class CurrentWindowValues
        {
            public Effect Effect;

            public double Opacity;

            public Window Window;
        }

        /// <summary>
        /// Window.ShowDialog is not virtual, so this hides it rather than overriding it. A call
        /// through a Window-typed reference skips the dimming.
        /// </summary>
        public virtual bool? ShowDialog()
        {
            var windowValues = new List<CurrentWindowValues>();
            // Each other window's Opacity and Effect are saved before being changed, so they can
            // be restored exactly afterwards.
            foreach( var window in Application.Current.Windows.OfType<Window>()
                .Where( window => !Equals( window, this ) ) )
            {
                windowValues.Add( new CurrentWindowValues
                {
                    Window = window,
                    Opacity = window.Opacity,
                    Effect = window.Effect
                } );

                window.Opacity = 0.7;
                window.Effect = new BlurEffect();
            }

            // Blocks until the dialog closes; the saved values are restored only after that.
            var result = base.ShowDialog();
            foreach( var windowValue in windowValues )
            {
                windowValue.Window.Opacity = windowValue.Opacity;
                windowValue.Window.Effect = windowValue.Effect;
            }

            return result;
        }

        protected override void OnClosed( EventArgs e )
        {
            GuiData.Instance.UserManagement.UnRegisterWindow( this );
            GuiData.Instance.UserManagement.AutoLoggedOut -= UserManagementOnAutoLoggedOut;
            base.OnClosed( e );

            //Focus after close
            Application.Current?.MainWindow?.Activate();
        }

        #region Eventhandler

        private void UserManagementOnAutoLoggedOut( object sender, EventArgs eventArgs )
        {
            Close();
        }

        #endregion

        #region FixMaximizeIssue

        [DllImport( "user32.dll", SetLastError = true )]
        private static extern int GetWindowLong( IntPtr hWnd, int nIndex );

        [DllImport( "user32.dll" )]
        private static extern int SetWindowLong( IntPtr hWnd, int nIndex, int dwNewLong );

        #endregion
    }
}
