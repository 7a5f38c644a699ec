/*
 * Code-behind for a WPF user control that passes file choices and drags to a
 * LogicAnalyzerViewModel taken from its DataContext. The export and playback buttons open Windows
 * Forms save and open dialogs with a CSV filter, and call the view model's Export or Import with
 * the chosen path only when the dialog returns OK. A port list starts a copy drag of its selected
 * port while the left button is held.
 */
using MeldaRo.Global.Contracts;
using MeldaRo.ObjectRepository;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MeldaRo.Gui.Tools;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Tools;

namespace MeldaRo.Gui.LogicalViews
{
    /// <summary>
    /// Interaction logic for LogicAnalyzerTreeView.xaml
    /// </summary>
    public partial class LogicAnalyzerTreeView : UserControl
    {
        public LogicAnalyzerTreeView()
        {

            InitializeComponent();
        }





        private void OnSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Measuring against an empty Size and then calling UpdateLayout makes the accordion
            // redo its layout after the control is resized.
            myAccordion.Measure(new System.Windows.Size());
            myAccordion.UpdateLayout();
        }

        /// <summary>
        /// The handlers below assume DataContext is a LogicAnalyzerViewModel; any other type makes
        /// this cast throw.
        /// </summary>
        private LogicAnalyzerViewModel ViewModel => (LogicAnalyzerViewModel) DataContext;

        private void OnExportClick(object sender, RoutedEventArgs e)
        {
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog { Filter = FileConstants.FileFilterExportCsv };
            if (System.Windows.Forms.DialogResult.OK == saveFileDialog.ShowDialog())
            {
                ViewModel.Export(saveFileDialog.FileName);
            }
        }

        private void OnPlaybackClick(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new System.Windows.Forms.OpenFileDialog { Filter = FileConstants.FileFilterExportCsv };
            if (System.Windows.Forms.DialogResult.OK == openFileDialog.ShowDialog())
            {
                ViewModel.Import(openFileDialog.FileName);
            }
        }

        private void OnPortMouseMove(object sender, MouseEventArgs e)
        {
            var listBox = (ListBox) sender;
            var port = listBox.SelectedItem as IConfigurationItemPort;
            if (e.LeftButton == MouseButtonState.Pressed && port != null)
            {
                // The port is stored under its interface type as the data format, so a drop target
                // can fetch it by that type; only Copy is offered.
                DragDrop.DoDragDrop(listBox, new DataObject(typeof(IConfigurationItemPort), port), DragDropEffects.Copy);
            }
        }
    }




}
