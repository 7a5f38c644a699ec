// Stand-in for Xceed.Wpf.AvalonDock.DockingManager (no package registry serves Xceed AvalonDock), written from its
// callers in 006 (MainDockableView.xaml names it with its layout, DockSettings follows its active content and its
// closed documents): a control that lays out the root panel of its layout model, the panes side by side in the
// panel's orientation (tool panes narrow, the document pane taking the rest), each pane a tab control with one tab per
// content (header its title) that follows the pane's children. The contents are logical children, so they inherit the
// DataContext; a tab the user picks or a click inside a pane makes that content active. No floating, no splitters.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Layout;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]

namespace Xceed.Wpf.AvalonDock
{
    [ContentProperty("Layout")]
    public class DockingManager : ContentControl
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
                Content = LayOut(myLayout.RootPanel);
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

        private static UIElement LayOut(LayoutElement element)
        {
            if (!(element is LayoutPanel panel))
            {
                var pane = new TabControl();
                IList children = element is LayoutDocumentPane documents ? (IList)documents.Children : ((LayoutAnchorablePane)element).Children;
                ((INotifyCollectionChanged)children).CollectionChanged += (sender, args) => FollowChildren(pane, children);
                pane.PreviewMouseDown += OnPaneMouseDown;
                FollowChildren(pane, children);
                return pane;
            }

            var grid = new Grid();
            foreach (LayoutElement child in panel.Children)
            {
                GridLength length = child is LayoutAnchorablePane ? new GridLength(250) : new GridLength(1, GridUnitType.Star);
                UIElement part = LayOut(child);
                if (panel.Orientation == Orientation.Horizontal)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = length });
                    Grid.SetColumn(part, grid.Children.Count);
                }
                else
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = length });
                    Grid.SetRow(part, grid.Children.Count);
                }
                grid.Children.Add(part);
            }
            return grid;
        }

        /// <summary>Gives the pane one tab per content, in the order of the children; a removed tab lets go of its content.</summary>
        private static void FollowChildren(TabControl pane, IList children)
        {
            foreach (TabItem tab in pane.Items.Cast<TabItem>().Where(tab => !children.Contains(tab.Tag)).ToList())
            {
                BindingOperations.ClearAllBindings(tab);
                tab.Content = null;
                pane.Items.Remove(tab);
            }

            for (int index = 0; index < children.Count; index++)
            {
                var content = (LayoutContent)children[index];
                TabItem tab = pane.Items.Cast<TabItem>().FirstOrDefault(item => item.Tag == content);
                if (tab == null)
                {
                    tab = new TabItem { Tag = content, Content = content.Content };
                    tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Title") { Source = content });
                    tab.SetBinding(TabItem.IsSelectedProperty, new Binding("IsSelected") { Source = content, Mode = BindingMode.TwoWay });
                    pane.Items.Insert(index, tab);
                }
                else if (pane.Items.IndexOf(tab) != index)
                {
                    pane.Items.Remove(tab);
                    pane.Items.Insert(index, tab);
                }
            }
        }

        /// <summary>A click on a tab or inside a pane makes that content active.</summary>
        private static void OnPaneMouseDown(object sender, MouseButtonEventArgs args)
        {
            var pane = (TabControl)sender;
            var tab = ItemsControl.ContainerFromElement(pane, (DependencyObject)args.OriginalSource) as TabItem ?? pane.SelectedItem as TabItem;
            if (tab != null)
            {
                ((LayoutContent)tab.Tag).IsActive = true;
            }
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
