/*
 * Code-behind for the diagnosis view header, whose save button exports the current station's
 * diagnostic messages to a semicolon-separated file chosen by the user. The handler builds a
 * localized header row, then one row per message, and writes the file only when the dialog returns
 * OK.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using MeldaRo.Gui.Resources;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Views.Header
{
    /// <summary>
    /// Interaction logic for DiagnosisViewHeader.xaml
    /// </summary>
    public partial class DiagnosisViewHeader : System.Windows.Controls.UserControl
    {
        public DiagnosisViewHeader()
        {
            InitializeComponent();
        }

        private void SaveButtonClicked(object sender, RoutedEventArgs e)
        {
            var saveFileDialog = new SaveFileDialog() {Filter = FileConstants.FileFilterExportCsv};

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                var sb = new StringBuilder();
                // The six localized column titles are in the same order as the fields of each data
                // row below, so columns line up.
                sb.AppendLine(string.Format("{0};{1};{2};{3};{4};{5}",
                    Resource.GuiSeverity,
                    Resource.GuiDescription,
                    Resource.GuiTimeStamp,
                    Resource.GuiCategory,
                    Resource.GuiCategoryId,
                    Resource.GuiSource));

                // Description, category, category id and source are wrapped in double quotes so
                // that semicolons inside them do not split the field.
                GuiData.Instance.Project.CurrentStation.DiagnosticMessages.Messages
                    .Select(message => message.Data)
                    .ForEach(message => sb.AppendLine(string.Format("{0};\"{1}\";{2};\"{3}\";\"{4}\";\"{5}\"",
                        message.SeverityText, 
                        message.Description,
                        message.TimeStamp,
                        message.CategoryText, 
                        message.CategoryId,
                        message.SourceText)));

                // Replaces any existing file at the chosen path.
                File.WriteAllText(saveFileDialog.FileName, sb.ToString(), Encoding.UTF8);
            }
        }
    }
}
