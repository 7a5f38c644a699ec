using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace MainMenu
{
    /// <summary>
    /// The class MainMenuPopup represents an extended Popup with additional close behavior.
    /// </summary>
    [Description("The class MainMenuPopup represents an extended Popup with additional close behavior."), Category("DORTELIN MainMenuPopup Properties")]
    public class MainMenuPopup : Popup
    {
        //##########################
        // Properties             ##
        //##########################

        #region Properties

        private const string PROPERTY_CATEGORY = "DORTELIN MainMenuPopup Properties";

        #endregion



        //##########################
        // Constructors           ##
        //##########################
        
        #region Constructor

        #region MainMenuPopup Constructor

        static MainMenuPopup()
        {
        }
        #endregion

        #endregion



        //##########################
        // Methods                ##
        //##########################
               

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // save value and call base
            bool old = IsOpen;
            // The open state must be read before the base call, because the base handling of this
            // press can close the popup. Only a change from open to closed during this same press
            // marks the event handled, which keeps the closing click from routing on to other
            // elements.
            base.OnPreviewMouseLeftButtonDown(e);

            // check if popup was closed and thus mouse was clicked in it
            if (old && IsOpen == false)
            {
                // mark event as handled
                e.Handled = true;
            }
        }
    }
}
