/*
 * Supplies the list item type that the surrounding list control creates for each entry, with its
 * own default style key.
 */
namespace AreaNavigation
{
    using System.Windows;
    using System.Windows.Controls;

    public class AreaNavigationItem : ListBoxItem
    {
        public AreaNavigationItem()
        {
        }

        static AreaNavigationItem()
        {
            // Without this override, WPF would apply the inherited ListBoxItem theme style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AreaNavigationItem), new FrameworkPropertyMetadata(typeof(AreaNavigationItem)));
        }
    }
}
