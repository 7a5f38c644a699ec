using System;
using System.Globalization;
using System.Windows.Data;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
	/// <summary>
	/// Converts the monitoring time of a contact monitor function block (ms) for the axis control that sets it, and a value
	/// set there back to the steps of <see cref="ContactMonitorConfig.DelayTicks"/> ms the block counts in.
	/// </summary>
	public sealed class ContactMonitorTimeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return System.Convert.ChangeType(value, targetType, culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			double steps = Math.Round(System.Convert.ToDouble(value, culture) / ContactMonitorConfig.DelayTicks);
			return (ushort)(steps * ContactMonitorConfig.DelayTicks);
		}
	}
}
