// Stand-ins for two namespaces of Xceed AvalonDock (no package registry serves it) that 006 imports
// (MainDockableView.xaml.cs, DockSettings).
namespace Xceed.Wpf.AvalonDock.Controls
{
    public class LayoutDocumentControl : System.Windows.Controls.Control
    {
    }
}

// XmlLayoutSerializer stands for the layout store (DockSettings saves and loads the layout with it): it writes the
// contents of the layout with their ids and selection, and reads the selection back; a pane left without a selected
// content selects its first, as AvalonDock's panes keep one selected.
namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    public class XmlLayoutSerializer
    {
        private readonly DockingManager myManager;

        public XmlLayoutSerializer(DockingManager manager)
        {
            myManager = manager;
        }

        public void Serialize(TextWriter writer)
        {
            new XElement("LayoutRoot", myManager.Layout.Descendents().OfType<LayoutContent>()
                .Select(content => new XElement("Content", new XAttribute("ContentId", content.ContentId ?? string.Empty), new XAttribute("IsSelected", content.IsSelected))))
                .Save(writer);
        }

        public void Deserialize(TextReader reader)
        {
            foreach (XElement element in XElement.Load(reader).Elements("Content"))
            {
                LayoutContent content = myManager.Layout.Descendents().OfType<LayoutContent>().FirstOrDefault(item => item.ContentId == (string)element.Attribute("ContentId"));
                if (content != null)
                {
                    content.IsSelected = (bool)element.Attribute("IsSelected");
                }
            }
            foreach (ILayoutElement pane in myManager.Layout.Descendents().Where(element => element is LayoutAnchorablePane || element is LayoutDocumentPane))
            {
                LayoutContent first = pane.Descendents().OfType<LayoutContent>().FirstOrDefault();
                if (first != null && !pane.Descendents().OfType<LayoutContent>().Any(content => content.IsSelected))
                {
                    first.IsSelected = true;
                }
            }
        }
    }
}
