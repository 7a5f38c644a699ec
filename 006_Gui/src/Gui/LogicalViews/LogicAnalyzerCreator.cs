using System.ComponentModel;
using System.Windows.Controls;
using MeldaRo.Gui.NavigationAreaItems;
using MeldaRo.Gui.Resources;

namespace MeldaRo.Gui.LogicalViews
{
    /// <summary>
    ///     Opens the logic analyzer of the running simulation as a document (its ports beside its chart) and closes it.
    /// </summary>
    public static class LogicAnalyzerCreator
    {
        private static LogicAnalyzerDocument myDocument;

        public static void ToggleLogicAnalyzer()
        {
            if (myDocument != null)
            {
                myDocument.Close();
                return;
            }

            var chartView = new LogicAnalyzerUserControl();
            var viewModel = new LogicAnalyzerViewModel(GuiData.Instance.Settings.Connection.Simulator, chartView.myChart);
            var content = new DockPanel { DataContext = viewModel };
            var treeView = new LogicAnalyzerTreeView();
            DockPanel.SetDock(treeView, Dock.Left);
            content.Children.Add(treeView);
            content.Children.Add(chartView);

            myDocument = new LogicAnalyzerDocument(viewModel)
            {
                Title = Resource.GuiLogicAnalyzerText,
                ContentId = "LogicAnalyzer",
                Content = content
            };
            GuiData.Instance.Settings.Dock.EnsureDocumentIsOpen(myDocument);
            GuiData.Instance.Settings.Connection.PropertyChanged += OnConnectionPropertyChanged;
        }

        /// <summary>The analyzer records the simulation only: it closes when the simulation ends.</summary>
        private static void OnConnectionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSimulating" && !GuiData.Instance.Settings.Connection.IsSimulating)
            {
                myDocument?.Close();
            }
        }

        private sealed class LogicAnalyzerDocument : ExtendedLayoutDocument
        {
            private readonly LogicAnalyzerViewModel myViewModel;

            public LogicAnalyzerDocument(LogicAnalyzerViewModel viewModel)
            {
                myViewModel = viewModel;
            }

            protected override void OnClosing(CancelEventArgs args)
            {
                GuiData.Instance.Settings.Connection.PropertyChanged -= OnConnectionPropertyChanged;
                myViewModel.Dispose();
                myDocument = null;
                base.OnClosing(args);
            }
        }
    }
}
