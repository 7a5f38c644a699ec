namespace XControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for XRichTextEdit.xaml
    /// </summary>
    public partial class XRichTextBox : System.Windows.Controls.RichTextBox
    {
        /// <summary>
        /// Initializes a new instance of the XRichTextBox class.
        /// </summary>
        public XRichTextBox()
        {
        }
    }
}
