namespace XControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for XSeparator.xaml
    /// </summary>
    public class XSeparator : System.Windows.Controls.Separator
    {
        /// <summary>
        /// Initializes a new instance of the XSeparator class.
        /// </summary>
        public XSeparator()
        {
            
        }
    }
}
