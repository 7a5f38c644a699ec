using System;
using MeldaRo.ObjectRepository.Interfaces;

namespace MeldaRo.Gui.Interfaces.DragDrop
{
    /// <summary>The data of a drag of a project item (or of an item created from the repository).</summary>
    public class ProjectDragData : EventArgs, IDisposable
    {
        public ProjectDragData(ICreatedRepositoryItem configurationItem, object parameters = null)
        {
            ConfigurationItem = configurationItem;
            Parameters = parameters;
        }

        public ICreatedRepositoryItem ConfigurationItem { get; private set; }

        /// <summary>Additional data of the drag source.</summary>
        public object Parameters { get; private set; }

        /// <summary>The drag is over; the data no longer holds the item.</summary>
        public void Dispose()
        {
            ConfigurationItem = null;
            Parameters = null;
        }
    }
}
