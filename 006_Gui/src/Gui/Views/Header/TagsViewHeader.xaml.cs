/*
 * Code-behind for the tags view header, whose buttons export the project's tag registry to a
 * user-chosen file and import it back from one. Each handler asks for a path first and acts only
 * when the dialog returns OK. Import failures are caught and shown in an error message box, while
 * export has no such handling here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using MeldaRo.Gui.Resources;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Views.Header
{
    /// <summary>
    ///     Interaction logic for TagsViewHeader.xaml
    /// </summary>
    internal sealed partial class TagsViewHeader
    {
        public TagsViewHeader()
        {
            InitializeComponent();
        }

        private void ExportOnClick(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog() {Filter = FileConstants.FileFilterExportCsv};
            if (DialogResult.OK == saveFileDialog.ShowDialog())
            {
        			Project.Registry.Export(saveFileDialog.FileName);
            }
        }

        private void ImportOnClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog importDialog = new OpenFileDialog() {Filter = FileConstants.FileFilterExportCsv};

            if (importDialog.ShowDialog() == DialogResult.OK)
            {

                // Any exception from the registry import ends here, and only its message is shown
                // to the user instead of letting it propagate.
                try
                {
                			Project.Registry.Import(importDialog.FileName);
                }
                catch (Exception eImport)
                {
                    MsgBox.Show(eImport.Message, "", MessageBoxButton.OK, MessageBoxImage.Error, "", MessageBoxResult.None, null, false);
                }
            }
        }
    }
}
