/*
 * Maps a LogicPageMode to a background brush, one each for editor, simulation, playback, forced
 * and the live modes, with brushes resolved from application resources in the constructor.
 * LogicPageModeToBrushConverter delegates to a shared instance of it for every mode other than
 * Editable.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using MeldaRo.ProjectConfiguration.LogicConfiguration;

namespace MeldaRo.Gui.Tools.Converters
{
    public sealed class LogicModeToBrushConverter : IValueConverter
    {
        #region ctor

        /// <summary>
        /// The brush fields are static, so each construction reloads them for all instances;
        /// FindResource throws if any key is missing.
        /// </summary>
        public LogicModeToBrushConverter()
        {
            editorBackgroundBrush = (Brush) Application.Current.FindResource("WhiteBrush");
            simulationBackgroundBrush = (Brush) Application.Current.FindResource("simulationBackground");
            playbackBackgroundBrush = (Brush) Application.Current.FindResource("playbackBackground");
            forceModeBackgroundBrush = (Brush) Application.Current.FindResource("forceModeBackground");
            liveActionBackgroundBrush = (Brush) Application.Current.FindResource("liveActionBackground");
            liveStoppedBackgroundBrush = (Brush) Application.Current.FindResource("liveStoppedBackground");
            liveAsyncBackgroundBrush = (Brush) Application.Current.FindResource("liveAsyncBackground");
        }



        #endregion

        #region IValueConverter members - methods

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a LogicPageMode; any other type fails the cast with an exception.
            var mode = (LogicPageMode) value;

            Brush brush;

            // Editable maps to the WhiteBrush resource here, while LogicPageModeToBrushConverter
            // handles Editable itself and never reaches this branch through delegation.
            switch (mode)
            {
                case LogicPageMode.Editable:
                    brush = editorBackgroundBrush;
                    break;
                case LogicPageMode.Simulation:
                    brush = simulationBackgroundBrush;
                    break;
                case LogicPageMode.Playback:
                    brush = playbackBackgroundBrush;
                    break;
                case LogicPageMode.Forced:
                    brush = forceModeBackgroundBrush;
                    break;
                case LogicPageMode.LiveActive:
                    brush = liveActionBackgroundBrush;
                    break;
                case LogicPageMode.LiveStopped:
                    brush = liveStoppedBackgroundBrush;
                    break;
                case LogicPageMode.LiveASync:
                    brush = liveAsyncBackgroundBrush;
                    break;
                // A mode not listed above gets a new solid red brush on each call.
                default:
                    brush = new SolidColorBrush(Colors.Red);
                    break;
            }

            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // No round trip.
            return null;
        }

        #endregion

        /// <summary>
        /// Static storage means the brushes loaded by the most recent constructor are what every
        /// instance returns.
        /// </summary>
        private static Brush editorBackgroundBrush;
        private static Brush forceModeBackgroundBrush;
        private static Brush liveActionBackgroundBrush;
        private static Brush liveStoppedBackgroundBrush;
        private static Brush simulationBackgroundBrush;
        private static Brush playbackBackgroundBrush;
        private static Brush liveAsyncBackgroundBrush;
    }
}
