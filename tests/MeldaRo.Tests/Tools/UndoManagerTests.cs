using System.Collections.Generic;
using MeldaRo.Tools.Undo;
using Xunit;

namespace MeldaRo.Tests.Tools
{
    public class UndoManagerTests
    {
        [Fact]
        public void AnAddedItemIsCarriedOutAndRecordedACollectionAsOneStep()
        {
            var manager = new UndoManager();
            var log = new List<string>();
            using (manager.CreateDisposableCollection())
            {
                manager.AddItem(new UndoItem((s, e) => log.Add("undo 1"), (s, e) => log.Add("redo 1")));
                using (manager.CreateDisposableCollection())
                {
                    // Already carried out by its caller: only recorded.
                    manager.AddItem(new UndoItem((s, e) => log.Add("undo 2"), (s, e) => log.Add("redo 2")), false);
                }
            }
            Assert.Equal(new[] { "redo 1" }, log);

            manager.Undo();
            Assert.Equal(new[] { "redo 1", "undo 2", "undo 1" }, log);
            Assert.False(manager.CanUndo);

            manager.Redo();
            Assert.Equal(new[] { "redo 1", "undo 2", "undo 1", "redo 1", "redo 2" }, log);
            Assert.False(manager.CanRedo);
        }

        [Fact]
        public void ANestedAddDuringARedoIsCarriedOutOnceAndNotRecordedANewChangeDropsTheRedo()
        {
            var manager = new UndoManager();
            int nested = 0;
            var outer = new UndoItem((s, e) => { }, (s, e) =>
            {
                manager.AddItem(new UndoItem(null, (s2, e2) => nested++));
                // The first nested add leaves recording off for the second one.
                manager.AddItem(new UndoItem(null, (s2, e2) => nested++));
            });
            manager.AddItem(outer);
            manager.Undo();
            manager.Redo();
            Assert.Equal(4, nested);

            manager.Undo();
            Assert.False(manager.CanUndo);
            Assert.True(manager.CanRedo);
            manager.AddItem(new UndoItem(null, null));
            Assert.False(manager.CanRedo);
        }
    }
}
