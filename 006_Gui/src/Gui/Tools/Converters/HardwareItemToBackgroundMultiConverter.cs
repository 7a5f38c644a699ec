/*
 * Picks a background brush for a hardware item from two flags, whether it is an input and whether
 * it is safe, using brushes looked up once from application resources.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace MeldaRo.Gui.Tools.Converters
{
    internal class HardwareItemToBackgroundMultiConverter : IMultiValueConverter
    {
        #region fields

        private readonly Brush myNormInputBrush;
        private readonly Brush myNormOutputBrush;
        private readonly Brush mySafeInputBrush;
        private readonly Brush mySafeOutputBrush;
        private readonly Brush myUndefinedBrush;

        #endregion

        #region ctor

        /// <summary>
        /// FindResource throws when a key is missing, so every brush key must be defined in the
        /// application resources before this converter is created.
        /// </summary>
        public HardwareItemToBackgroundMultiConverter()
        {
            myUndefinedBrush = (Brush) Application.Current.FindResource("AlmostWhiteBrush");
            mySafeInputBrush = (Brush) Application.Current.FindResource("FunctionBlockBackgroundBrush");
            myNormInputBrush = (Brush) Application.Current.FindResource("TangerineBrush");
            mySafeOutputBrush = (Brush) Application.Current.FindResource("BlueBrush");
            myNormOutputBrush = (Brush) Application.Current.FindResource("LilacBrush");
        }

        #endregion

        //  IMultiValueConverter implementation  ----------------------------------------------------------------------

        #region IMultiValueConverter members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var result = myUndefinedBrush;
            // The binding must supply exactly two booleans in the order input, safe; anything
            // else, including unset values, falls back to the undefined brush.
            if (values.Length == 2 && values[0] is bool && values[1] is bool)
            {
                var isInput = (bool) values[0];
                var isSafe = (bool) values[1];
                // The four flag combinations map to one brush each: input and safe gives the
                // safe-input brush, input alone the normal-input brush, safe alone the safe-output
                // brush, and neither the normal-output brush.
                if (isInput && isSafe)
                {
                    result = mySafeInputBrush;
                }
                else if (isInput)
                {
                    result = myNormInputBrush;
                }
                else if (isSafe)
                {
                    result = mySafeOutputBrush;
                }
                else
                {
                    result = myNormOutputBrush;
                }
            }
            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // No round trip.
            return new object[0];
        }

        #endregion
    }
}
