// Stand-in for ComponentOne C1.WPF.C1Chart (no package registry serves ComponentOne), written from its callers in
// 006 (LogicAnalyzerUserControl, TimeInMsToDateConverter, LogicAnalyzerViewModel) and 004. It keeps the settings and
// the data series; it draws no chart.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace C1.WPF.C1Chart
{
    public enum ChartType
    {
        Line
    }

    public enum ColorGeneration
    {
        Dark32
    }

    public class C1Chart : Control
    {
        public ChartType ChartType { get; set; }

        public ColorGeneration Palette { get; set; }

        public ChartView View { get; } = new ChartView();

        public ChartData Data { get; } = new ChartData();

        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }
    }

    public class ChartData
    {
        public ObservableCollection<DataSeries> Children { get; } = new ObservableCollection<DataSeries>();
    }

    /// <summary>A series of values shown in the chart under its label.</summary>
    public class DataSeries
    {
        public string Label { get; set; }

        public IEnumerable ValuesSource { get; set; }
    }

    /// <summary>A series of values with their own x values.</summary>
    public class XYDataSeries : DataSeries
    {
        public IEnumerable XValuesSource { get; set; }
    }

    public class ChartView
    {
        public Axis AxisX { get; } = new Axis();

        public Axis AxisY { get; } = new Axis();
    }

    public class Axis
    {
        public double Min { get; set; }

        public double Max { get; set; }

        public double MajorUnit { get; set; }

        /// <summary>The template of the axis labels; each label's data is an <see cref="AxisPoint"/>.</summary>
        public object AnnoTemplate { get; set; }

        public AxisScrollBar ScrollBar { get; set; }
    }

    public class AxisScrollBar : ScrollBar
    {
    }

    /// <summary>The data of an axis label: the value on the axis.</summary>
    public class AxisPoint
    {
        public double Value { get; set; }
    }
}
