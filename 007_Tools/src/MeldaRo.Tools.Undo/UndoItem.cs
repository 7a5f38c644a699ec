/*
 * Wraps an undo delegate and a redo delegate, each paired with the sender and event arguments
 * captured at construction, and replays the matching pair whenever Undo or Redo is called. Because
 * the fields are readonly, every call passes the same arguments.
 */
using System;

namespace MeldaRo.Tools.Undo
{
	/// <summary>
	/// An undoable item that invokes the given undo and redo actions.
	/// </summary>
	public class UndoItem : IUndoItem
	{
        #region fields

        private readonly Action<object, EventArgs> myRedoAction;
        private readonly EventArgs myRedoEventArgs;
        private readonly object myRedoSender;
        private readonly Action<object, EventArgs> myUndoAction;
        private readonly EventArgs myUndoEventArgs;
        private readonly object myUndoSender;

        #endregion

        #region constructors

        /// <summary>
        /// Senders and event arguments default to null and are passed to the delegates unchanged,
        /// so a delegate must handle null parameters. A null action makes its call do nothing.
        /// </summary>
        public UndoItem(Action<object, EventArgs> undoAction, Action<object, EventArgs> redoAction, object undoSender = null, object redoSender = null,
            EventArgs undoEventArgs = null, EventArgs redoEventArgs = null) {
            myUndoAction = undoAction;
            myUndoSender = undoSender;
            myUndoEventArgs = undoEventArgs;

            myRedoAction = redoAction;
            myRedoSender = redoSender;
            myRedoEventArgs = redoEventArgs;
        }

        #endregion

        #region methods

        /// <inheritdoc />
        public virtual void Redo() {
            myRedoAction?.Invoke(myRedoSender, myRedoEventArgs);
        }

        /// <inheritdoc />
        public virtual void Undo() {
            myUndoAction?.Invoke(myUndoSender, myUndoEventArgs);
        }

        #endregion
	}
}
