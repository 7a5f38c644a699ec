using System;

namespace MeldaRo.Tools.Undo
{
    /// <summary>
    /// using block to create an UndoCollection in which nested calls to PushCollection and PopCollection are handled.
    /// </summary>
    public class UndoMangerDisposableCollection : IDisposable
    {
        private readonly UndoManager myUndoManager;


        /// <summary>
        /// Ctor for handling Undo Collection
        /// </summary>
        /// <param name="undoManager"> -> Manager for Undo Action</param>
        public UndoMangerDisposableCollection(UndoManager undoManager)
        {
            myUndoManager = undoManager;
            // Starting here and ending in Dispose pairs StartUndoCollection with EndUndoCollection
            // when used in a using block, even if the block throws.
            myUndoManager.StartUndoCollection();
        }
        #region IDisposable Members

        /// <inheritdoc />
        public void Dispose()
        {
            myUndoManager.EndUndoCollection();
        }

        #endregion
    }
}
