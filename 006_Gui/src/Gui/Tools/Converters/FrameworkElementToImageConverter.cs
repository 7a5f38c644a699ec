/*
 * Renders a WPF element into a bitmap. Convert forces full opacity for the snapshot, can swap in
 * the scrolled content of an XScrollViewer, and arranges the element at the origin with a usable
 * size. After rendering it restores the opacity and the element's previous offset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NLog;
using DORTELIN.XControls;
using MeldaRo.Gui.Tools.DragDrop.Utilities;

namespace MeldaRo.Gui.Tools.Converters
{
    internal sealed class FrameworkElementToImageConverter : IValueConverter
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region IValueConverter members - methods

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var originalFrameworkElement = (FrameworkElement) value;

                if (originalFrameworkElement != null)
                {
                    // Setting Opacity locally replaces any binding, so the binding is captured
                    // here and reapplied afterwards; otherwise the plain value is put back.
                    var originalBinding = originalFrameworkElement.GetBindingExpression(UIElement.OpacityProperty);
                    var originalOpacity = originalFrameworkElement.Opacity;
                    originalFrameworkElement.Opacity = 1;
                    var opacityElement = originalFrameworkElement;
                    var isLogicView = false;
                    // The parameter is a string such as "true"; a string that bool.Parse rejects
                    // throws, and the catch turns that into a null result.
                    if (parameter != null && bool.Parse((string) parameter))
                    {
                        isLogicView = true;
                    }

                    if (isLogicView)
                    {
                        var scrollViewer = originalFrameworkElement.GetVisualDescendent<XScrollViewer>();
                        if (scrollViewer != null)
                        {
                            // opacityElement still refers to the outer element, so opacity is
                            // restored on the element that was changed even when the presenter's
                            // content is rendered.
                            originalFrameworkElement =
                                (FrameworkElement) scrollViewer.GetVisualDescendent<ScrollContentPresenter>().Content;
                        }
                    }

                    var originalWidth = originalFrameworkElement.ActualWidth;
                    var originalHeight = originalFrameworkElement.ActualHeight;

                    var originalOffset = VisualTreeHelper.GetOffset(originalFrameworkElement);
                    // An element not yet laid out reports near-zero size; its explicit Width and
                    // Height are used then, or 1200 by 800 when those are unset or NaN.
                    if (originalWidth < 0.1 || originalHeight < 0.1)
                    {
                        originalWidth = originalFrameworkElement.Width > 0.1 ? originalFrameworkElement.Width : 1200;
                        originalHeight = originalFrameworkElement.Height > 0.1 ? originalFrameworkElement.Height : 800;
                    }

                    // Arranging at the origin makes the render start at the element's top-left
                    // corner.
                    originalFrameworkElement.Arrange(new Rect(new Size(originalWidth, originalHeight)));
                    originalFrameworkElement.UpdateLayout();

                    // At 96 DPI one device-independent unit is one pixel; the size is truncated,
                    // so a width of 300.7 gives a 300-pixel bitmap.
                    var targetBitmap = new RenderTargetBitmap((int) originalWidth, (int) originalHeight, 96, 96,
                        PixelFormats.Default);

                    targetBitmap.Render(originalFrameworkElement);

                    if (originalBinding != null)
                    {
                        opacityElement.SetBinding(UIElement.OpacityProperty, originalBinding.ParentBinding);
                    }
                    else
                    {
                        opacityElement.Opacity = originalOpacity;
                    }

                    originalFrameworkElement.Arrange(new Rect((Point) originalOffset, new Size(originalWidth, originalHeight)));
                    originalFrameworkElement.UpdateLayout();

                    return targetBitmap;
                }
            }
            catch (Exception)
            {
                // Any failure while rendering is logged and null is returned.
                Logger.Info("Object {0} can't be converted to image",value);
            }
            return null;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // No round trip.
            return null;
        }

        #endregion
    }
}
