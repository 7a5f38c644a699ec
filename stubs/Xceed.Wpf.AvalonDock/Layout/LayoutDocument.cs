// Stand-in for Xceed.Wpf.AvalonDock.Layout.LayoutContent and LayoutDocument (no package registry serves Xceed
// AvalonDock), written from their callers in 006 (LogicNavigationAreaItem, OverviewNavigationAreaItem,
// LogicPageLayoutDocument): a document with a title, an id and content that tells of its changes and of its closing.
using System.ComponentModel;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public abstract class LayoutContent : INotifyPropertyChanged
    {
        private string myTitle;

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

        public bool IsSelected { get; set; }

        public void Close()
        {
            OnClosing(new CancelEventArgs());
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
}
