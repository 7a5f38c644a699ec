/*
 * Code-behind for the logic analyzer view: it sets up the chart as a line chart scaled for 0/1
 * signals, forwards size changes to the view model and accepts configuration ports dragged onto
 * it. The view model is taken from DataContext and cached whenever that changes, so the handlers
 * assume DataContext has been set.
 */
using System.Windows;
using System.Windows.Controls;
using C1.WPF.C1Chart;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.Simulation;

namespace MeldaRo.Gui.LogicalViews
{
    /// <summary>
    ///     Interaction logic for LogicAnalyzerUserControl.xaml
    /// </summary>
    public partial class LogicAnalyzerUserControl
    {
        /// <summary>
        /// Resource key that the constructor looks up for the X axis label template.
        /// </summary>
        public const string AxisDataTemplate = "AxisDatatemplate";

        private LogicAnalyzerViewModel myLogicAnalyzerViewModel;

        public LogicAnalyzerUserControl()
        {
            // The view model is cached here so that event handlers need no cast on each call.
            DataContextChanged += (sender, args) => { myLogicAnalyzerViewModel = (LogicAnalyzerViewModel) DataContext; };

            InitializeComponent();

            //Chart configuration
            myChart.BeginUpdate();

            // Settings made between BeginUpdate and EndUpdate are applied to the chart together.
            myChart.ChartType = ChartType.Line;
            myChart.Palette = ColorGeneration.Dark32;
            // A Y range of -0.2 to 1.5 with unit 1 shows the 0 and 1 levels with room above and
            // below.
            myChart.View.AxisY.Min = -0.2;
            myChart.View.AxisY.Max = 1.5;
            myChart.View.AxisY.MajorUnit = 1;
            myChart.View.AxisX.Max = LogicAnalyzerViewModel.DefaultTimePeriod;
            myChart.View.AxisX.Min = 0;

            myChart.View.AxisX.AnnoTemplate = Resources[AxisDataTemplate];
            // The scroll bar field is initialized before the constructor body runs, so it is
            // already set here.
            myChart.View.AxisX.ScrollBar = myAxisScrollBar;

            myChart.EndUpdate();
        }

        private readonly AxisScrollBar myAxisScrollBar = new AxisScrollBar();

        private void ChartOnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Pane layout is recomputed whenever the chart is resized.
            myLogicAnalyzerViewModel.UpdateChartPanes();
        }

        private void OnDragLeave(object sender, DragEventArgs e)
        {
            myHighlightBorder.Visibility = Visibility.Collapsed;
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            var port = e.Data.GetData(typeof(IConfigurationItemPort)) as IConfigurationItemPort;
            // The border is shown only for a port the analyzer accepts, which gives feedback
            // before the drop.
            if (port != null && myLogicAnalyzerViewModel.LogicAnalyzer.IsPortAvaialble(port))
            {
                myHighlightBorder.Visibility = Visibility.Visible;
            }
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // The highlight is hidden on every drop, even when the port is refused.
            myHighlightBorder.Visibility = Visibility.Collapsed;
            var port = e.Data.GetData(typeof(IConfigurationItemPort)) as IConfigurationItemPort;
            if (port != null && myLogicAnalyzerViewModel.LogicAnalyzer.IsPortAvaialble(port))
            {
                myLogicAnalyzerViewModel.AddPane(port);
            }
        }
    }
}
