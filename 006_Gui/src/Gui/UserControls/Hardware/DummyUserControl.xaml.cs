/*
 * Code-behind that, whenever its data context becomes a DummyModuleViewModel, gives that view
 * model export and import commands, which open Windows Forms file dialogs and hand the chosen path
 * to Export or Import.
 */
using System.Windows;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.Tools;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.UserControls.Hardware
{
    [UsedImplicitly]
    public sealed partial class DummyUserControl : ModuleBaseUserControl
    {
        public DummyUserControl()
        {
            InitializeComponent();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DummyModuleViewModel dummyModule = DataContext as DummyModuleViewModel;

            // Any other data context, including null, leaves existing commands untouched.
            if (dummyModule != null)
            {
                // Commands are rebuilt on every data context change, and both dialogs start with
                // the module's name as the file name.
                dummyModule.ExportButton = new RelayCommand(o =>
                {
                    var saveFileDialog = new System.Windows.Forms.SaveFileDialog
                    {
                        Filter = FileConstants.FileFilterDummyModuleFile,
                        FileName = dummyModule.Name
                    };
                    // Cancelling either dialog skips the call, so nothing is exported or imported.
                    if (System.Windows.Forms.DialogResult.OK == saveFileDialog.ShowDialog())
                    {
                        dummyModule.Export(saveFileDialog.FileName);
                    }
                });

                dummyModule.ImportButton = new RelayCommand(o =>
                {
                    var openFileDialog = new System.Windows.Forms.OpenFileDialog
                    {
                        Filter = FileConstants.FileFilterDummyModuleFile,
                        FileName = dummyModule.Name
                    };
                    if (System.Windows.Forms.DialogResult.OK == openFileDialog.ShowDialog())
                    {
                        dummyModule.Import(openFileDialog.FileName);
                    }
                });
            }
        }
    }
}
