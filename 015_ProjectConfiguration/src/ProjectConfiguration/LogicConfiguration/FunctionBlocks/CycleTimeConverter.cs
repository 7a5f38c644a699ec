using System;
using System.Globalization;
using System.Windows.Data;

namespace MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks
{
	/// <summary>
	/// Converts the pulse and pause lengths of a cycle function block (ms) for the axis control that sets them, and a value
	/// set there back to a whole number of CPU cycles (at least one), since the block switches its output once a cycle.
	/// </summary>
	public sealed class CycleTimeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return System.Convert.ChangeType(value, targetType, culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int cycleTime = Math.Max(1, Project.CurrentProject.CurrentStation.Compiler.CpuCycleTime);
			double cycles = Math.Max(1, Math.Floor(System.Convert.ToDouble(value, culture) / cycleTime));
			return (ushort)(cycles * cycleTime);
		}
	}
}
