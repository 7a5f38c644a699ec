/*
 * Code-behind for a save panel whose two click handlers each call GlobalCommandHandler.SaveAs with
 * a different project file filter, one with a null second argument and one with "project.xml".
 */
using System.Windows;
using System.Windows.Controls;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Views.Dialog
{
    /// <summary>
    /// Interaction logic for MainMenuSavePanel.xaml
    /// </summary>
    public partial class MainMenuSavePanel : UserControl
    {
        public MainMenuSavePanel()
        {
            InitializeComponent();
        }

        private void SaveAsSpf(object sender, RoutedEventArgs e)
        {
            GlobalCommandHandler.SaveAs(FileConstants.FileFilterProjectFile, null);
        }

        private void SaveAsXml(object sender, RoutedEventArgs e)
        {
            // Unlike SaveAsSpf, this handler passes a concrete name rather than null.
            GlobalCommandHandler.SaveAs(FileConstants.FileFilterProjectXml, "project.xml");
        }
    }
}
