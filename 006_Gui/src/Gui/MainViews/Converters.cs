/*
 * Holds WPF value converters for the main views, and none of them share state. One scales a module
 * size from an integer type and an optional numeric string parameter. One maps a BaseType to a
 * fixed name string. One combines a BaseType, a user view model and a bool into a Visibility. Each
 * is one-way: ConvertBack returns null or an empty array.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Gui.MainViews
{
	#region Main Dashboard Converters

	public class ModuleSizeConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null value skips the calculation, so the result stays 0.
			double moduleSize = 0;
			if (null != value)
			{
				int moduleType = (int)value;
				int penalty = 100;
				if (null != parameter)
				{
					// The parameter must be a string holding an integer, or int.Parse throws.
					penalty = int.Parse((string)parameter);
				}

				// Example: with no parameter the size is 0.24 * 100 = 24, and module type 0 raises
				// it to 24 * 1.9 = 45.6.
				moduleSize = 0.24 * penalty;
				if (moduleType == 0)
				{
					moduleSize *= 1.9;
				}
			}
			return moduleSize;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}

	#endregion

	#region Print Preview Converter

	internal sealed class BaseTypeToIconConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A value that is not a BaseType fails this cast.
			switch ((BaseType)value)
			{
				case BaseType.FunctionBlock:
					return "FBlockANDColored";
				case BaseType.CanDeviceCo:
					return "HardwareCOP2EN";
				case BaseType.CanDeviceSds:
					return "HardwareSDIO";
				case BaseType.CommonSoftwareEmergencyStop:
					return "SensorEmergencyColored";
				case BaseType.CommonSoftwareLight:
					return "ActorBulbColored";
				case BaseType.DigitalSensorEmergencyStop:
					return "SensorEmergencyColored";
				case BaseType.LogicFlags:
					return "LogicFlagColored";
				case BaseType.GatewayInput:
					return "GatewayBitInput";
				case BaseType.GatewayOutput:
					return "GatewayBitOutput";
				case BaseType.Logic:
					return "TreeFolderColored";
				case BaseType.Station:
					return "StationOverview";
				case BaseType.LogicPage:
					return "LogicPageColored";
				case BaseType.Port:
					return "PortIcon";
				case BaseType.CanDeviceCanOpen:
					return "HardwareCANopen";
				default:
				{
					// Any BaseType without a case here throws, so a new enum member needs its own
					// case.
					throw new MeldaRoException("Base Type not recognized");
				}
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return null;
		}
	}

	#endregion

	#region Visibility of elements

	/// <summary>
	/// Converter to show and hide elements based on the logged in user.
	/// </summary>
	internal sealed class BaseTypeToVisibilityConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// If any of the three kinds of value is absent, the result is Collapsed, even when the
			// parameter asks for inversion.
			if (!values.OfType<BaseType>().Any() || !values.OfType<UserConfigurationViewModel>().Any() || !values.OfType<bool>().Any())
			{
				return Visibility.Collapsed;
			}
			BaseType type = values.OfType<BaseType>().First();
			UserConfigurationViewModel user = values.OfType<UserConfigurationViewModel>().First();
			// Only the first value of each type counts.
			bool visible = values.OfType<bool>().First() && user.IsBaseTypeEditable(type);
			// Any non-null parameter inverts the result, so an editable type with a true flag
			// becomes Collapsed.
			if (null != parameter)
			{
				visible = !visible;
			}
			return visible ? Visibility.Visible : Visibility.Collapsed;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			return new object[] { };
		}
	}

	#endregion
}
