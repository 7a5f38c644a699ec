/*
 * Chooses the background of a logic page from its mode and the page itself: blueprint pages get
 * the blueprint brush in any mode, editable pages get the group or editor brush, and all other
 * modes defer to LogicModeToBrushConverter.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using MeldaRo.ProjectConfiguration.LogicConfiguration;

namespace MeldaRo.Gui.Tools.Converters
{
    public sealed class LogicPageModeToBrushConverter : IMultiValueConverter
    {
        #region ctor

        public LogicPageModeToBrushConverter()
        {
            editorBackgroundBrush = (Brush) Application.Current.FindResource("EditorBackgroundBrush");
            groupBackgroundBrush = (Brush) Application.Current.FindResource("CFBBackgroundBrush");
            blueprintBackgroundBrush = (Brush) Application.Current.FindResource("BlueprintBackgroundBrush");
        }

        #endregion

        #region IMultiValueConverter members - methods

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values are matched by type, not position, so the bindings can come in any order;
            // First throws if either a LogicPageMode or a LogicPage is absent.
            var mode = values.OfType<LogicPageMode>().First();
            var page = values.OfType<LogicPage>().First();

            if (page.IsBlueprint)
            {
                return blueprintBackgroundBrush;
            }

            if (mode == LogicPageMode.Editable)
            {
                return (page.IsGroup) ? groupBackgroundBrush : editorBackgroundBrush;
            }

            return ModeConverter.Convert(mode, targetType, parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // No round trip.
            return new object[] { };
        }

        #endregion

        /// <summary>
        /// Created once when this type is first used; its constructor also loads that converter's
        /// static brushes.
        /// </summary>
        private static readonly LogicModeToBrushConverter ModeConverter = new LogicModeToBrushConverter();

        private static Brush editorBackgroundBrush;
        private static Brush groupBackgroundBrush;
        private static Brush blueprintBackgroundBrush;
    }
}
