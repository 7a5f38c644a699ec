// Stand-in for Xceed.Wpf.AvalonDock.Layout.LayoutContent, LayoutDocument and LayoutAnchorable (no package registry
// serves Xceed AvalonDock), written from their callers in 006 (navigation items, DockSettings,
// LogicPageLayoutDocument, MainDockableView.xaml): content with a title and an id in a pane, that can be activated,
// shown and closed, and tells of its changes and of its closing. Selecting one clears the others of its pane.
using System.ComponentModel;
using System.Linq;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    [ContentProperty("Content")]
    public abstract class LayoutContent : LayoutElement, INotifyPropertyChanged
    {
        private string myTitle;
        private bool myIsSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title
        {
            get { return myTitle; }
            set
            {
                myTitle = value;
                RaisePropertyChanged("Title");
            }
        }

        public string ContentId { get; set; }

        public object Content { get; set; }

        public bool IsSelected
        {
            get { return myIsSelected; }
            set
            {
                myIsSelected = value;
                if (value && Parent != null)
                {
                    foreach (LayoutContent other in Parent.Descendents().OfType<LayoutContent>().Where(content => content != this).ToList())
                    {
                        other.IsSelected = false;
                    }
                }
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsActive
        {
            get { return Root != null && Root.ActiveContent == this; }
            set
            {
                IsSelected = value;
                if (value && Root != null)
                {
                    Root.ActiveContent = this;
                }
            }
        }

        public void Close()
        {
            var args = new CancelEventArgs();
            OnClosing(args);
            if (args.Cancel)
            {
                return;
            }

            LayoutRoot root = Root;
            (Parent as LayoutDocumentPane)?.RemoveChild(this);
            Parent = null;
            if (this is LayoutDocument document)
            {
                root?.Manager?.OnDocumentClosed(document);
            }
        }

        protected virtual void OnClosing(CancelEventArgs args)
        {
        }

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class LayoutDocument : LayoutContent
    {
    }

    public class LayoutAnchorable : LayoutContent
    {
        public bool IsVisible { get; private set; } = true;

        public void Show()
        {
            IsVisible = true;
        }
    }
}
