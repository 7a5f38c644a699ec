using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MeldaRo.Gui.Tools.DragDrop.Utilities
{
    /// <summary>
    /// Finds ancestors and descendants of a given type in the visual tree.
    /// </summary>
    public static class VisualTreeExtensions
    {
        public static T GetVisualAncestor<T>(this DependencyObject d) where T : class
        {
            var item = d is Visual ? VisualTreeHelper.GetParent(d) : null;

            while (item != null)
            {
                var itemAsT = item as T;
                if (itemAsT != null)
                {
                    return itemAsT;
                }
                item = item is Visual ? VisualTreeHelper.GetParent(item) : LogicalTreeHelper.GetParent(item);
            }

            return null;
        }

        public static T GetVisualDescendent<T>(this DependencyObject d) where T : DependencyObject
        {
            var childCount = VisualTreeHelper.GetChildrenCount(d);

            for (var i = 0; i < childCount; i++)
            {
                var child = VisualTreeHelper.GetChild(d, i);
                var result = child as T ?? GetVisualDescendent<T>(child);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        public static FrameworkElement GetFrameworkElement(this DependencyObject source)
        {
            while (source != null && !(source is FrameworkElement))
            {
                source = LogicalTreeHelper.GetParent(source);
            }
            return (FrameworkElement)source;
        }

        public static FrameworkElement GetItemContainer(this FrameworkElement element, ItemsControl itemsControl)
        {
            while (element != null && element != itemsControl && ItemsControl.ItemsControlFromItemContainer(element) == null)
            {
                element = element.GetVisualAncestor<FrameworkElement>();
            }

            return element != itemsControl ? element : null;
        }
    }
}
