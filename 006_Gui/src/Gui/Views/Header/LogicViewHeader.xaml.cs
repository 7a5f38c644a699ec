/*
 * Code-behind for the logic view header, whose button handler clears the routing of the current
 * station's current logic page.
 */
using System.Windows;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Views.Header
{
    /// <summary>
    ///     Interaction logic for LogicViewHeader.xaml
    /// </summary>
    internal sealed partial class LogicViewHeader
    {
        public LogicViewHeader()
        {
            InitializeComponent();
        }

        private void ClearRouting(object sender, RoutedEventArgs e)
        {
            Project.CurrentStation.CurrentLogicPage.Routing.ClearRouting();
        }
    }
}
