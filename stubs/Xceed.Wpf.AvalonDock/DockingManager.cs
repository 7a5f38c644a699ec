// Stand-in for Xceed.Wpf.AvalonDock.DockingManager (no package registry serves Xceed AvalonDock), written from its
// caller in 006 (MainDockableView.xaml names it and hands it on): a plain control; it docks nothing.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]

namespace Xceed.Wpf.AvalonDock
{
    public class DockingManager : Control
    {
    }
}
