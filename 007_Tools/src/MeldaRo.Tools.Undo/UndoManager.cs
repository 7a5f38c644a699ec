using System.Collections.Generic;

namespace MeldaRo.Tools.Undo
{
    /// <summary>
    /// Keeps the undo and redo stacks of the editor. Items added between <see cref="StartUndoCollection"/> and
    /// <see cref="EndUndoCollection"/> (nested calls allowed) are undone and redone as one.
    /// </summary>
    public class UndoManager
    {
        private readonly Stack<IUndoItem> myUndoItems = new Stack<IUndoItem>();
        private readonly Stack<IUndoItem> myRedoItems = new Stack<IUndoItem>();
        private UndoItemCollection myCollection;
        private int myCollectionDepth;

        public static UndoManager Current { get; set; } = new UndoManager();

        public bool CanUndo => myUndoItems.Count > 0;

        public bool CanRedo => myRedoItems.Count > 0;

        /// <summary>True while an item is undone or redone, so that the changes it makes are not recorded again.</summary>
        public bool IsUndoExecuting { get; private set; }

        /// <summary>Items that are put in front of the next collection that is added.</summary>
        public UndoItemCollection UndoItemsAfterInitialAddOperation { get; set; } = new UndoItemCollection();

        /// <summary>Carries out the item's change (its <see cref="IUndoItem.Redo"/>) and records it.</summary>
        public void AddItem(IUndoItem item)
        {
            AddItem(item, true);
        }

        /// <summary>
        /// Records the item; with <paramref name="redo"/> its change is carried out first. While an item is undone, redone
        /// or carried out, a nested item is part of that step: its change is carried out, but not recorded.
        /// </summary>
        public void AddItem(IUndoItem item, bool redo)
        {
            if (IsUndoExecuting)
            {
                if (redo)
                {
                    item.Redo();
                }
                return;
            }
            if (redo)
            {
                Execute(item.Redo);
            }
            if (myCollection != null)
            {
                myCollection.Add(item);
            }
            else
            {
                AddUndoItemToUndoItemStack(item);
            }
        }

        /// <summary>Adds an <see cref="UndoItem"/> of the given actions and arguments; with <paramref name="redo"/> it is carried out now.</summary>
        public void AddItem(System.Action<object, System.EventArgs> undoAction, System.Action<object, System.EventArgs> redoAction,
            object undoSender, object redoSender, System.EventArgs undoEventArgs, System.EventArgs redoEventArgs, bool redo)
        {
            AddItem(new UndoItem(undoAction, redoAction, undoSender, redoSender, undoEventArgs, redoEventArgs), redo);
        }

        /// <summary>Carries out the change to <paramref name="redoParameter"/> now and adds its undo to <paramref name="undoParameter"/>
        /// (both passed on as <see cref="EventArgs{T}"/>).</summary>
        public void AddItem<T>(System.Action<object, System.EventArgs> undoAction, System.Action<object, System.EventArgs> redoAction,
            object undoSender, object redoSender, T undoParameter, T redoParameter)
        {
            AddItem(undoAction, redoAction, undoSender, redoSender, new EventArgs<T>(undoParameter), new EventArgs<T>(redoParameter), true);
        }

        public UndoMangerDisposableCollection CreateDisposableCollection()
        {
            return new UndoMangerDisposableCollection(this);
        }

        public void StartUndoCollection()
        {
            if (myCollectionDepth++ == 0)
            {
                myCollection = new UndoItemCollection();
            }
        }

        public void EndUndoCollection()
        {
            if (myCollectionDepth == 0 || --myCollectionDepth > 0)
            {
                return;
            }
            UndoItemCollection collection = myCollection;
            myCollection = null;
            if (collection.Count > 0)
            {
                AddUndoItemToUndoItemStack(collection);
            }
        }

        public void Undo()
        {
            if (CanUndo)
            {
                IUndoItem item = myUndoItems.Pop();
                Execute(item.Undo);
                myRedoItems.Push(item);
            }
        }

        public void Redo()
        {
            if (CanRedo)
            {
                IUndoItem item = myRedoItems.Pop();
                Execute(item.Redo);
                myUndoItems.Push(item);
            }
        }

        public void Clear()
        {
            myUndoItems.Clear();
            myRedoItems.Clear();
        }

        public void ClearRedoItems()
        {
            myRedoItems.Clear();
        }

        /// <summary>Puts a finished item or collection on the undo stack; a new change drops what could be redone.</summary>
        protected virtual void AddUndoItemToUndoItemStack(IUndoItem item)
        {
            myUndoItems.Push(item);
            myRedoItems.Clear();
        }

        private void Execute(System.Action action)
        {
            bool wasUndoExecuting = IsUndoExecuting;
            IsUndoExecuting = true;
            try
            {
                action();
            }
            finally
            {
                IsUndoExecuting = wasUndoExecuting;
            }
        }
    }
}
