namespace XControls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for XTreeViewItem.xaml
    /// </summary>
    public partial class XTreeViewItem : System.Windows.Controls.TreeViewItem
    {
        /// <summary>
        /// Initializes a new instance of the XTreeViewItem class.
        /// </summary>
        public XTreeViewItem()
        {
        }
    }
}
