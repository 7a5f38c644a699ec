// Stand-ins for two namespaces of Xceed AvalonDock (no package registry serves it) that 006
// (MainDockableView.xaml.cs) imports without calling anything from them: each holds one type of the real
// namespace, with no members, so that the imports bind.
namespace Xceed.Wpf.AvalonDock.Controls
{
    public class LayoutDocumentControl : System.Windows.Controls.Control
    {
    }
}

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    public class XmlLayoutSerializer
    {
        public XmlLayoutSerializer(DockingManager manager)
        {
        }
    }
}
