/*
 * Maps enum values to their position in the enum's value list and back, for binding enum
 * properties to index-based controls, and also turns an enum into a localized display string.
 * Convert and ConvertBack use the same ordering, so an index produced by one resolves to the same
 * member in the other.
 */
using System;
using System.Windows.Data;
using NLog;
using MeldaRo.Localization;

namespace MeldaRo.Gui.Tools.Converters
{
    [ValueConversion(typeof (object), typeof (Int32))]
    public sealed class EnumConverter : IValueConverter
    {
        #region IValueConverter members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType == typeof (Int32))
            {
                if (value.GetType().IsEnum)
                {
                    var enumValues = Enum.GetValues(value.GetType());

                    // The index follows Enum.GetValues order, which is by underlying value: for an
                    // enum declared A=0, B=5, C=2, C yields 1 and B yields 2.
                    for (var i = 0; i < enumValues.Length; i++)
                    {
                        if (enumValues.GetValue(i).Equals(value))
                        {
                            return i;
                        }
                    }
                }
            } 
            else if(targetType == typeof(Object) || targetType == typeof(String))
            {
                if (value.GetType().IsEnum)
                {
                    // The enum member name is the lookup key in the ProjectConfiguration
                    // localization service.
                    return LocalizationManager.GetService("ProjectConfiguration").GetString(value.ToString());
                }
            }
            return null;
        }

        
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            object result = null;
            var enumValues = Enum.GetValues(targetType);

            var i = System.Convert.ToInt32(value);
            // Indexes outside the enum's range, such as 3 for a three-member enum, are logged and
            // yield null.
            if (i > -1 && i < enumValues.Length)
            {
                result = enumValues.GetValue(i);
            }
            else
            {
                Log.Error("Conversion from value {0} to type {1} failed", value, targetType);
            }
            return result;
        }

        #endregion

        #region Logger

        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        #endregion
    }
}
