/*
 * Code-behind for a view whose click handler makes the bound configuration item the project's
 * current configuration item.
 */
using System.Windows;
using System.Windows.Controls;
using DORTELIN.XControls;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.IoConfiguration;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.UserControls.IoContainer
{
    /// <summary>
    /// Interaction logic for IoHardwareUserControl.xaml
    /// </summary>
    [UsedImplicitly]
    public sealed partial class IoHardwareUserControl
    {
        public IoHardwareUserControl()
        {
            InitializeComponent();
        }

        private void IoModuleOnClick(object sender, RoutedEventArgs e)
        {
            var buttonDataContext = DataContext as IConfigurationItem;
            // Other data contexts leave the event unhandled, so it keeps routing to other
            // handlers.
            if (buttonDataContext != null)
            {
                // The cast throws if the item does not also implement ITreeViewItem.
                Project.CurrentProject.CurrentConfigurationItem = (ITreeViewItem)buttonDataContext;
                e.Handled = true;
            }
        }
    }
}
