/*
 * Resolves a resource key, given as a string or as any object's ToString, to a resource object:
 * application resources first, then the image source of the project's dynamic resources.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using NLog;

namespace MeldaRo.Gui.Tools.Converters
{
    public sealed class StringToResourceConverter : IValueConverter
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #region IValueConverter members - methods

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The default value of the IsInDesignMode property tells whether the code runs inside
            // a designer rather than at run time.
            if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
            {
                // Do not try to resolve resources in design mode. This will trigger VS-bugs.
                return null;
            }

            object result = null;
            var str = string.Empty;

            if (value is string)
            {
                str = value as string;
            }
            else if (value != null)
            {
                str = value.ToString();
            }

            // Null or empty keys return null without logging.
            if (!string.IsNullOrEmpty(str))
            {
                result = Application.Current.TryFindResource(str);
                if (result == null)
                {
                    // Only reached when the application has no resource under that key; a missing
                    // dynamic resource gives null through the null-conditional access and is
                    // logged below.
                    result = GuiData.Instance.Project.DynamicResources.FindResource(str)?.ImageSource;
                    if (result == null)
                    {
                        Logger.Error("Could not find {0} of type {1} in resources", value, targetType);
                    }
                }
            }
            return result;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // No round trip.
            return null;
        }

        #endregion
    }
}
