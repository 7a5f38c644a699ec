/*
 * Chooses the drag adorner template for a connection being dragged: the image template when its
 * control is loaded, the default template when it is not, and an empty template for anything else.
 */
using System.Windows;
using System.Windows.Controls;
using MeldaRo.ProjectConfiguration.LogicConfiguration.Ports;

namespace MeldaRo.Gui.Tools.DataTemplates
{
    public class DragAdornerTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// An empty template, so unmatched items display nothing.
        /// </summary>
        private DataTemplate EmptyDataTemplate { get; } = new DataTemplate();

        public DataTemplate DefaultDataTemplate { get; set; }

        public DataTemplate ImageDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var control = (item as PortBase.DragOverConnection)?.ConfigurationItem.Control;

            if( control != null)
            {
                if (control.IsLoaded)
                {
                    return ImageDataTemplate;
                }

                return DefaultDataTemplate;
            }

            return EmptyDataTemplate;
        }
    }
}
