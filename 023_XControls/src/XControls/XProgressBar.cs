namespace XControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for XProgressBar.xaml
    /// </summary>
    public class XProgressBar : System.Windows.Controls.ProgressBar
    {
        /// <summary>
        /// Initializes a new instance of the XProgressBar class.
        /// </summary>
        public XProgressBar()
        {
            
        }
    }
}
