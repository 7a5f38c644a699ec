// Stand-in for ComponentOne C1.WPF.C1TabControl and C1TabItem (no package registry serves ComponentOne), written
// from their callers in 006, 004 and 022: the WPF TabControl and TabItem with the one member more that is called.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.componentone.com/winfx/2006/xaml", "C1.WPF")]
[assembly: XmlnsDefinition("http://schemas.componentone.com/winfx/2006/xaml", "C1.WPF.C1Chart")]

namespace C1.WPF
{
    public class C1TabControl : TabControl
    {
    }

    public class C1TabItem : TabItem
    {
        /// <summary>Whether the user may close the tab (the stand-in shows no close button).</summary>
        public bool CanUserClose { get; set; }
    }
}
