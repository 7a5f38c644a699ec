namespace XControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for XMenuItem.xaml
    /// </summary>
    public class XMenuItem : System.Windows.Controls.MenuItem
    {
        /// <summary>
        /// Initializes a new instance of the XMenuItem class.
        /// </summary>
        public XMenuItem()
        {
            
        }
    }
}
