// Stand-in for ComponentOne C1.WPF.C1Chart (no package registry serves ComponentOne), written from its callers in
// 006 (LogicAnalyzerUserControl, TimeInMsToDateConverter) and 004. It keeps the settings; it draws no chart.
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

        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }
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
