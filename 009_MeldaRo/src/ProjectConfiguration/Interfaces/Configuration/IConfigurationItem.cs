/*
 * Declares a tree item that also carries a WPF FrameworkElement to display, an XML
 * GuiConfiguration element, a settable element type string and an UpdateName call.
 */
using MeldaRo.ObjectRepository.Interfaces;
using System.Windows;
using System.Xml.Linq;

namespace MeldaRo.ProjectConfiguration.Interfaces.Configuration
{
    public interface IConfigurationItem : ITreeViewItem
    {
        string ElementType { get; set; }
        FrameworkElement Control { get; }
        
        XElement GuiConfiguration { get; set; }

        void UpdateName();
    }
}
