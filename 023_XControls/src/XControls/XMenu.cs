namespace XControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for XMenu.xaml
    /// </summary>
    public class XMenu : System.Windows.Controls.Menu
    {
        /// <summary>
        /// Initializes a new instance of the XMenu class.
        /// </summary>
        public XMenu()
        {
            
        }
    }
}
