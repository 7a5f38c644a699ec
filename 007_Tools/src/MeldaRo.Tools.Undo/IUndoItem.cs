/*
 * Contract for an action that can be reverted and reapplied.
 */
namespace MeldaRo.Tools.Undo
{
    public interface IUndoItem
    {
        void Redo();
        void Undo();
    }
}
