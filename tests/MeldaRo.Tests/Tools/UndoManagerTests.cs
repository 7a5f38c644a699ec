using System.Collections.Generic;
using MeldaRo.Tools.Undo;
using Xunit;

namespace MeldaRo.Tests.Tools
{
    public class UndoManagerTests
    {
        [Fact]
        public void ACollectionIsUndoneAsOneStepInReverseOrderAndANewChangeDropsTheRedo()
        {
            var manager = new UndoManager();
            var log = new List<string>();
            using (manager.CreateDisposableCollection())
            {
                manager.AddItem(new UndoItem((s, e) => log.Add("undo 1"), (s, e) => log.Add("redo 1")));
                using (manager.CreateDisposableCollection())
                {
                    manager.AddItem(new UndoItem((s, e) => log.Add("undo 2"), (s, e) => log.Add("redo 2")));
                }
            }

            manager.Undo();
            Assert.Equal(new[] { "undo 2", "undo 1" }, log);
            Assert.False(manager.CanUndo);

            manager.Redo();
            Assert.Equal(new[] { "undo 2", "undo 1", "redo 1", "redo 2" }, log);

            manager.Undo();
            Assert.True(manager.CanRedo);
            manager.AddItem(new UndoItem((s, e) => manager.AddItem(new UndoItem(null, null)), null));
            Assert.False(manager.CanRedo);

            // What an undo action changes is not recorded as a new step.
            manager.Undo();
            Assert.False(manager.CanUndo);
        }
    }
}
