namespace XControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for XSlider.xaml
    /// </summary>
    public class XSlider : System.Windows.Controls.Slider
    {
        /// <summary>
        /// Initializes a new instance of the XSlider class.
        /// </summary>
        public XSlider()
        {
            
        }
    }
}
