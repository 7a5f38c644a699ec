/*
 * Points the AvalonDock docking theme at a XAML dictionary in the Styling assembly.
 */
using System;
using Xceed.Wpf.AvalonDock.Themes;

namespace Styling.Themes
{
    public class ExtendedMetroTheme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri("/Styling;component/AvalonDock.Theme/Theme.xaml", UriKind.Relative);
        }
    }
}
