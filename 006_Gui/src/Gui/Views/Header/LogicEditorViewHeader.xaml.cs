/*
 * Code-behind for the logic editor view header; its constructor only loads the XAML-defined
 * layout.
 */
using System.Windows;
using MeldaRo.ProjectConfiguration.Interfaces;

namespace MeldaRo.Gui.Views.Header
{
    /// <summary>
    /// Interaction logic for LogicEditorViewHeader.xaml
    /// </summary>
    public partial class LogicEditorViewHeader 
    {
        public LogicEditorViewHeader()
        {
            InitializeComponent();
        }
    }
}
