using System;
using System.Windows.Input;

namespace MeldaRo.Gui.LogicalViews
{
    /// <summary>
    /// Shows the wait cursor while a task runs in a using block, then the cursor from before.
    /// </summary>
    public sealed class WaitCursor : IDisposable
    {
        private readonly Cursor myPreviousCursor;

        public WaitCursor()
        {
            myPreviousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = myPreviousCursor;
        }
    }
}
