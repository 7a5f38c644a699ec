// Stand-in for ComponentOne C1.WPF.C1Chart (no package registry serves ComponentOne), written from its callers in
// 006 (LogicAnalyzerUserControl, TimeInMsToDateConverter, LogicAnalyzerViewModel) and 004. It keeps the settings and
// the data series and draws each series as a line with its label, scaled by the axes, over a background that takes
// drops (no axis labels, scroll bar or legend).
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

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
        private static readonly Brush[] Dark32 = { Brushes.DarkBlue, Brushes.DarkRed, Brushes.DarkGreen, Brushes.DarkOrange, Brushes.Purple, Brushes.Teal, Brushes.Brown, Brushes.DimGray };

        public C1Chart()
        {
            Background = Brushes.Transparent;
        }

        public ChartType ChartType { get; set; }

        public ColorGeneration Palette { get; set; }

        public ChartView View { get; } = new ChartView();

        public ChartData Data { get; } = new ChartData();

        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Background, null, new Rect(RenderSize));
            Axis x = View.AxisX;
            Axis y = View.AxisY;
            if (x.Max <= x.Min || y.Max <= y.Min)
            {
                return;
            }

            drawingContext.PushClip(new RectangleGeometry(new Rect(RenderSize)));
            for (int index = 0; index < Data.Children.Count; index++)
            {
                DataSeries series = Data.Children[index];
                double[] values = (series.ValuesSource ?? new double[0]).Cast<object>().Select(Convert.ToDouble).ToArray();
                double[] xValues = ((series as XYDataSeries)?.XValuesSource ?? Enumerable.Range(0, values.Length)).Cast<object>().Select(Convert.ToDouble).ToArray();
                Point[] points = values.Zip(xValues, (value, xValue) => new Point(
                    (xValue - x.Min) / (x.Max - x.Min) * ActualWidth, (y.Max - value) / (y.Max - y.Min) * ActualHeight)).ToArray();
                if (points.Length == 0)
                {
                    continue;
                }

                Brush brush = Dark32[index % Dark32.Length];
                var line = new StreamGeometry();
                using (StreamGeometryContext context = line.Open())
                {
                    context.BeginFigure(points[0], false, false);
                    context.PolyLineTo(points.Skip(1).ToList(), true, false);
                }
                drawingContext.DrawGeometry(null, new Pen(brush, 1.5), line);
                var label = new FormattedText(series.Label ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface("Segoe UI"), 12, brush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                drawingContext.DrawText(label, new Point(2, points.Last().Y - label.Height));
            }
            drawingContext.Pop();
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
