// Stand-ins for the layout model of Xceed AvalonDock (no package registry serves it), written from their callers in
// 006 (DockSettings, MainDockableView.xaml): a root with panels and panes that hold documents and anchorables, the
// active content (it tells of a change only), and the walk over all elements. DockingManager draws it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public interface ILayoutElement
    {
        ILayoutElement Parent { get; }
    }

    public abstract class LayoutElement : ILayoutElement
    {
        public ILayoutElement Parent { get; internal set; }

        public LayoutRoot Root
        {
            get
            {
                ILayoutElement element = this;
                while (element.Parent != null)
                {
                    element = element.Parent;
                }
                return element as LayoutRoot;
            }
        }
    }

    [ContentProperty("Children")]
    public abstract class LayoutGroup<T> : LayoutElement where T : class, ILayoutElement
    {
        protected LayoutGroup()
        {
            Children.CollectionChanged += (sender, args) =>
            {
                foreach (T child in args.NewItems ?? new T[0])
                {
                    ((LayoutElement)(object)child).Parent = this;
                }
            };
        }

        public ObservableCollection<T> Children { get; } = new ObservableCollection<T>();

        public void InsertChildAt(int index, T element)
        {
            Children.Insert(index, element);
        }

        public void RemoveChild(T element)
        {
            Children.Remove(element);
        }
    }

    public class LayoutPanel : LayoutGroup<LayoutElement>
    {
        public Orientation Orientation { get; set; }
    }

    public class LayoutAnchorablePane : LayoutGroup<LayoutAnchorable>
    {
    }

    public class LayoutDocumentPane : LayoutGroup<LayoutContent>
    {
    }

    [ContentProperty("RootPanel")]
    public class LayoutRoot : LayoutElement
    {
        private LayoutPanel myRootPanel;
        private LayoutContent myActiveContent;

        public LayoutPanel RootPanel
        {
            get { return myRootPanel; }
            set
            {
                myRootPanel = value;
                myRootPanel.Parent = this;
            }
        }

        public LayoutContent ActiveContent
        {
            get { return myActiveContent; }
            set
            {
                if (value == myActiveContent)
                {
                    return;
                }

                myActiveContent = value;
                Manager?.OnActiveContentChanged();
            }
        }

        public DockingManager Manager { get; internal set; }
    }

    public static class LayoutExtensions
    {
        public static IEnumerable<ILayoutElement> Descendents(this ILayoutElement element)
        {
            var children = new List<ILayoutElement>();
            if (element is LayoutRoot root && root.RootPanel != null)
            {
                children.Add(root.RootPanel);
            }
            else if (element is LayoutPanel panel)
            {
                children.AddRange(panel.Children);
            }
            else if (element is LayoutAnchorablePane anchorables)
            {
                children.AddRange(anchorables.Children);
            }
            else if (element is LayoutDocumentPane documents)
            {
                children.AddRange(documents.Children);
            }

            foreach (ILayoutElement child in children)
            {
                yield return child;
                foreach (ILayoutElement descendent in child.Descendents())
                {
                    yield return descendent;
                }
            }
        }
    }
}
