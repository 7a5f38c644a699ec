namespace MeldaRo.Gui.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// The rights of one user (its DataContext, a UserConfigurationViewModel) as check boxes.
    /// </summary>
    public partial class SingleUserPrivilegeUserControl : UserControl
    {
        public SingleUserPrivilegeUserControl()
        {
            this.InitializeComponent();
        }
    }
}
