using System.Collections.Generic;
using System.Linq;

namespace MeldaRo.Tools.Undo
{
    /// <summary>
    /// Undo items that are undone in reverse order and redone in order, as one step.
    /// </summary>
    public class UndoItemCollection : List<IUndoItem>, IUndoItem
    {
        public void Undo()
        {
            foreach (IUndoItem item in Enumerable.Reverse(this).ToList())
            {
                item.Undo();
            }
        }

        public void Redo()
        {
            foreach (IUndoItem item in this.ToList())
            {
                item.Redo();
            }
        }
    }
}
