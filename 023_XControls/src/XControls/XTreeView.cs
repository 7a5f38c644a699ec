namespace XControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for XTreeView.xaml
    /// </summary>
    public class XTreeView : System.Windows.Controls.TreeView
    {
        /// <summary>
        /// Initializes a new instance of the XTreeView class.
        /// </summary>
        public XTreeView()
        {
            
        }
    }
}
