/*
 * Formats X axis points, read as milliseconds, as time text for chart labels, showing negative or
 * non-axis values as zero.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using C1.WPF.C1Chart;
using NLog;
using MeldaRo.Tools;

namespace MeldaRo.Gui.LogicalViews
{
    public class TimeInMsToDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long timeSpanSinceStart = 0;
            var axisPoint = value as AxisPoint;
            if (axisPoint != null) timeSpanSinceStart = Math.Max((long) axisPoint.Value, 0);

            if (GuiData.Instance.Settings.Connection.IsConnected)
            {
                // While connected, the milliseconds are shown as a time of day taken from DateTime
                // ticks.
                var res = new DateTime(timeSpanSinceStart*TimeSpan.TicksPerMillisecond);
                return res.ToLongTimeString();
            }

            var timeSpan = new TimeSpan(timeSpanSinceStart*TimeSpan.TicksPerMillisecond);
            // Otherwise elapsed time is shown in the format passed as parameter, or hh:mm:ss.fff
            // by default; 3723004 ms shows as 01:02:03.004.
            return timeSpan.ToString(parameter as string ?? @"hh\:mm\:ss\.fff");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one-way only.
            return null;
        }
    }
}
