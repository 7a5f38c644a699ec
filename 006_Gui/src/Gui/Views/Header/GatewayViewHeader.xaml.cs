using System.Windows;
using System.Windows.Forms;
using MeldaRo.Gui.Views.Dialog;
using MeldaRo.Tools;

namespace MeldaRo.Gui.Views.Header
{
    /// <summary>
    ///     The header of the gateway view: import (.csv, .spg, vendor .xml) and export (.csv, .spg) of the current gateway's data.
    /// </summary>
    internal sealed partial class GatewayViewHeader : System.Windows.Controls.UserControl
    {
        public GatewayViewHeader()
        {
            InitializeComponent();
        }

        private void ExportOnClick(object sender, RoutedEventArgs e)
        {
            var saveFileDialog = new SaveFileDialog { Filter = FileConstants.FileFilterExportCsv + "|*.spg|*.spg" };
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                GuiData.Instance.Project.CurrentStation.CurrentGateway.Export(saveFileDialog.FileName);
            }
        }

        private void ImportOnClick(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog { Filter = FileConstants.FileFilterExportCsv + "|*.spg|*.spg|" + FileConstants.FileFilterProjectXml };
            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            var directions = new GatewayConfigurationDialog();
            if (directions.ShowDialog() == true)
            {
                try
                {
                    GuiData.Instance.Project.CurrentStation.CurrentGateway.Import(openFileDialog.FileName, directions.CpuToNetwork, directions.NetworkToCpu);
                }
                catch (MeldaRoError error)
                {
                    error.Show();
                }
            }
        }
    }
}
