/*
 * Looks up WPF Style resources for tree view items by fixed keys and caches each in a static field
 * on first read. Each property checks its field and, when it is null, calls GetStyle with the
 * matching key constant, which resolves the key from a detached element and throws if no Style
 * results.
 */
using System.Collections.Generic;
using System.Windows;

namespace Styling.Styles
{
    public static class TreeViewStyles
    {
        /// <summary>
        /// Resource keys passed to FindResource; each must name a Style reachable from application
        /// or theme resources.
        /// </summary>
        public const string ListContainerItem = "TreeViewListContainerItemStyle";
        public const string GridContainerItem = "TreeViewGridContainerItemStyle";
        public const string ListLeafItem = "TreeViewListLeafItemStyle";
        public const string GridLeafItem = "TreeViewGridLeafItemStyle";
        public const string ListLeafListContainerItem = "TreeViewListLeafListContainerItemStyle";
        public const string Item = "TreeViewItemStyle";

        private static Style _listContainerItemStyle;
        private static Style _gridContainerItemStyle;
        private static Style _listLeafItemStyle;
        private static Style _gridLeafItemStyle;
        private static Style _listLeafListContainerItemStyle;
        private static Style _itemStyle;

        public static Style ListContainerItemStyle
        {
            // The field is assigned only when null; since GetStyle throws instead of returning
            // null, a failed lookup caches nothing and is retried on the next read.
            get { return _listContainerItemStyle ?? (_listContainerItemStyle = GetStyle(ListContainerItem)); }
        }

        public static Style GridContainerItemStyle
        {
            get { return _gridContainerItemStyle ?? (_gridContainerItemStyle = GetStyle(GridContainerItem)); }
        }

        public static Style ListLeafItemStyle
        {
            get { return _listLeafItemStyle ?? (_listLeafItemStyle = GetStyle(ListLeafItem)); }
        }

        public static Style GridLeafItemStyle
        {
            get { return _gridLeafItemStyle ?? (_gridLeafItemStyle = GetStyle(GridLeafItem)); }
        }

        public static Style ListLeafListContainerItemStyle
        {
            get { return _listLeafListContainerItemStyle ?? (_listLeafListContainerItemStyle = GetStyle(ListLeafListContainerItem)); }
        }

        public static Style ItemStyle
        {
            get { return _itemStyle ?? (_itemStyle = GetStyle(Item)); }
        }

        public static Style GetStyle(string styleName)
        {
            // A new element has no parent, so only application-level and theme resources are
            // searched.
            var element = new FrameworkElement();
            var style = element.FindResource(styleName) as Style;

            // The as cast yields null when the resource found is not a Style.
            if (style == null)
            {
                throw new KeyNotFoundException(string.Format("The Style {0} could not be resolved.", styleName));
            }
            return style;
        }
    }
}
