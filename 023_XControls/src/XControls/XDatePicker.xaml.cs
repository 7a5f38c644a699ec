namespace XControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for XDatePicker.xaml
    /// </summary>
    public partial class XDatePicker : System.Windows.Controls.DatePicker
    {
        /// <summary>
        /// Initializes a new instance of the XDatePicker class.
        /// </summary>
        public XDatePicker()
        {
        }
    }
}
