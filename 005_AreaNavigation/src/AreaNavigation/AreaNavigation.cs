namespace AreaNavigation
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Follow steps 1a or 1b and then 2 to use this custom control in a XAML file.
    ///
    /// Step 1a) Using this custom control in a XAML file that exists in the current project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is 
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:AreaNavigation"
    ///
    ///
    /// Step 1b) Using this custom control in a XAML file that exists in a different project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is 
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:AreaNavigation;assembly=AreaNavigation"
    ///
    /// You will also need to add a project reference from the project where the XAML file lives
    /// to this project and Rebuild to avoid compilation errors:
    ///
    ///     Right click on the target project in the Solution Explorer and
    ///     "Add Reference"->"Projects"->[Select this project]
    ///
    ///
    /// Step 2)
    /// Go ahead and use your control in the XAML file.
    ///
    ///     <MyNamespace:AreaNavigation/>
    ///
    /// </summary>
    public class AreaNavigation : ListBox
    {
        static AreaNavigation()
        {
            // Without this, WPF keeps using the inherited ListBox style; this key points it to a
            // theme style that targets AreaNavigation.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AreaNavigation), new FrameworkPropertyMetadata(typeof(AreaNavigation)));
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Each data item is wrapped in an AreaNavigationItem, so it gets that item's own
            // default style.
            return new AreaNavigationItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that already are AreaNavigationItem serve as their own containers instead of
            // being wrapped again.
            return item is AreaNavigationItem;
        }
    }
}
