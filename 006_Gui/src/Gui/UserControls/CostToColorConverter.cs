/*
 * Maps an integer cost to a brush for WPF bindings. The thresholds are tested from highest to
 * lowest, so the first match wins: for example, 20 fails the checks for above 36 and above 24,
 * then meets 16 or more and gets DarkOrange.
 */
namespace MeldaRo.Gui.UserControls
{
    using System;
    using System.Windows.Data;
    using System.Windows.Media;

    sealed class CostToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unboxing cast, so any value other than a boxed int throws.
            var cost = (int)value;
            // These first two checks are strict, so 36 falls to OrangeRed and 24 falls to
            // DarkOrange.
            if (cost > 36)
            {
                return new SolidColorBrush(Colors.Red);
            }

            if (cost > 24)
            {
                return new SolidColorBrush(Colors.OrangeRed);
            }

            if (cost >= 16)
            {
                return new SolidColorBrush(Colors.DarkOrange);
            }

            if (cost >= 12)
            {
                return new SolidColorBrush(Colors.YellowGreen);
            }

            if (cost >= 9)
            {
                return new SolidColorBrush(Colors.DarkGreen);
            }

            if (cost >= 6)
            {
                return new SolidColorBrush(Colors.Green);
            }

            if (cost >= 3)
            {
                return new SolidColorBrush(Colors.LightGreen);
            }

            // Costs 2 and 0 both give White, while 1 alone gives Purple.
            if (cost >= 2)
            {
                return new SolidColorBrush(Colors.White);
            }

            if (cost >= 1)
            {
                return new SolidColorBrush(Colors.Purple);
            }

            if (cost >= 0)
            {
                return new SolidColorBrush(Colors.White);
            }

            // Only negative costs reach this point.
            return new SolidColorBrush(Colors.Black);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Reverse conversion always yields null.
            return null;
        }
    }
}
