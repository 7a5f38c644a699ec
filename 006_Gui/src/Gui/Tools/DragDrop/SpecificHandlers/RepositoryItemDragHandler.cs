using System;
using System.Linq;
using System.Windows;
using MeldaRo.Gui.Interfaces.DragDrop;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools.Undo;

namespace MeldaRo.Gui.Tools.DragDrop.SpecificHandlers
{
    /// <summary>
    /// Drags an item of a library tree: the data is a new instance of the repository item under the mouse.
    /// </summary>
    public sealed class RepositoryItemDragHandler : IDragSource
    {
        public static readonly RepositoryItemDragHandler Instance = new RepositoryItemDragHandler();

        public void StartDrag(IDragInfo dragInfo)
        {
            var repositoryItem = dragInfo.SourceItems.OfType<IRepositoryItem>().FirstOrDefault();
            if (repositoryItem != null)
            {
                // The item is made aside from the project's undo list: only its drop records a step (with what it adds).
                UndoManager undoManager = UndoManager.Current;
                UndoManager.Current = new UndoManager();
                dragInfo.Data = new ProjectDragData(repositoryItem.NewInstance(true));
                UndoManager.Current = undoManager;
                dragInfo.Effects = DragDropEffects.Copy | DragDropEffects.Move;
            }
        }

        public void Dropped(IDragInfo dragInfo)
        {
            (dragInfo.Data as IDisposable)?.Dispose();
        }
    }
}
