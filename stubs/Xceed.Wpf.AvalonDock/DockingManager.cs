// Stand-in for Xceed.Wpf.AvalonDock.DockingManager (no package registry serves Xceed AvalonDock), written from its
// callers in 006 (MainDockableView.xaml names it with its layout, DockSettings follows its active content and its
// closed documents): a plain control that holds the layout model; it docks nothing.
using System;
using System.Windows.Controls;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Layout;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]

namespace Xceed.Wpf.AvalonDock
{
    [ContentProperty("Layout")]
    public class DockingManager : Control
    {
        private LayoutRoot myLayout;

        public event EventHandler ActiveContentChanged;

        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;

        public LayoutRoot Layout
        {
            get { return myLayout; }
            set
            {
                myLayout = value;
                myLayout.Manager = this;
            }
        }

        internal void OnActiveContentChanged()
        {
            ActiveContentChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void OnDocumentClosed(LayoutDocument document)
        {
            DocumentClosed?.Invoke(this, new DocumentClosedEventArgs(document));
        }
    }

    public class DocumentClosedEventArgs : EventArgs
    {
        public DocumentClosedEventArgs(LayoutDocument document)
        {
            Document = document;
        }

        public LayoutDocument Document { get; }
    }
}
