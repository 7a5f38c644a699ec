// Stand-in for Xceed.Wpf.AvalonDock.Themes.Theme (no package registry serves Xceed AvalonDock), written from its
// caller in 021 (ExtendedMetroTheme): a theme names the resource dictionary that styles the docking manager.
using System;

namespace Xceed.Wpf.AvalonDock.Themes
{
    public abstract class Theme
    {
        public abstract Uri GetResourceUri();
    }
}
