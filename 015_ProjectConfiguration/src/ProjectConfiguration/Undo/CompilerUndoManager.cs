/*
 * Extends the undo stack so that any pushed entry that touches compilers also notifies those
 * compilers. A single compileable item is wrapped in a new collection, and collections are
 * searched recursively for compileable items. The distinct compilers found are bracketed by two
 * notifier items added to that same collection. The notification also runs once right away, and
 * items queued in UndoItemsAfterInitialAddOperation move to the front of the group.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;

using MeldaRo.Tools;
using MeldaRo.Tools.Safe;
using MeldaRo.Tools.Undo;
using MeldaRo.ProjectConfiguration.LogicConfiguration;

#endregion

namespace MeldaRo.ProjectConfiguration.Undo
{
    internal class CompilerUndoManager : UndoManager
    {
        protected override void AddUndoItemToUndoItemStack(IUndoItem item)
        {
            IUndoItem addElement = item;
            var undoItemCollection = item as UndoItemCollection;
            // A lone compileable item gets its own collection so the notifier items have somewhere
            // to go; a plain item that is not a collection skips the block and is pushed
            // unchanged.
            if (item is CompileableUndoItem)
            {
                var newCollection = new UndoItemCollection();
                newCollection.Add(item);
                undoItemCollection = newCollection;
            }

            // Add compiler update undo item
            if (undoItemCollection != null)
            {
                HashSet<CompilerViewModel> changedCompilers = GetChangedCompilers(undoItemCollection);
                if (changedCompilers.Any())
                {
                    var eventArgs = new EventArgs<HashSet<CompilerViewModel>>(changedCompilers);
                    // The front item holds the notification as its undo action and the last item
                    // holds it as its redo action; when the pushed item was already a collection,
                    // both are inserted into the caller's own instance.
                    undoItemCollection.Insert(0,
                        new UndoItem(OnCompilerChanged, null, null, null, eventArgs, null));
                    undoItemCollection.Add(new UndoItem(null, OnCompilerChanged, null, null, null, eventArgs));

                    addElement = undoItemCollection;
                    // Notifies immediately as well, not only on a later undo or redo.
                    OnCompilerChanged(this, eventArgs);

                    if (UndoItemsAfterInitialAddOperation.Count != 0)
                    {
                        // ReSharper disable once LoopCanBePartlyConvertedToQuery
                        foreach (IUndoItem item2 in UndoItemsAfterInitialAddOperation.ToList())
                        {
                            // Each queued item goes to index 0, so the order reverses: a queue of
                            // [a, b] ends up as b, a, then the undo notifier and the rest.
                            undoItemCollection.Insert(0, item2);
                        }
                    }
                    // The queue is reset only when compilers changed; otherwise its items stay for
                    // a later push.
                    UndoItemsAfterInitialAddOperation = new UndoItemCollection();
                }
            }

            base.AddUndoItemToUndoItemStack(addElement);
        }

        /// <summary>
        /// Recurses into nested collections; the HashSet keeps each compiler once even when several
        /// items share it.
        /// </summary>
        private HashSet<CompilerViewModel> GetChangedCompilers(UndoItemCollection undoItemCollection)
        {
            var changedCompilers = new HashSet<CompilerViewModel>();
            foreach (IUndoItem undoItem in undoItemCollection)
            {
                var newUndoItemCollection = undoItem as UndoItemCollection;
                if (newUndoItemCollection != null)
                {
                    foreach (CompilerViewModel compiler in GetChangedCompilers(newUndoItemCollection))
                    {
                        changedCompilers.Add(compiler);
                    }
                }

                var compileableUndoItem = undoItem as CompileableUndoItem;
                if (compileableUndoItem != null)
                {
                    changedCompilers.Add(compileableUndoItem.Compiler);
                }
            }
            return changedCompilers;
        }

        /// <summary>
        /// The cast holds because both notifier items carry the EventArgs built in
        /// AddUndoItemToUndoItemStack; the station compiler is notified last, whether or not it was
        /// in the set.
        /// </summary>
        private void OnCompilerChanged(object sender, EventArgs eventArgs)
        {
            // Notify compilers of change, except project compiler
            foreach (CompilerViewModel compiler in ((EventArgs<HashSet<CompilerViewModel>>)eventArgs).Parameter.Where(
                    compiler => compiler.IsLocalCompiler))
            {
                compiler.OnCompilerChanged(false);
            }

            // Notify project compiler of change
            Project.CurrentProject.CurrentStation.Compiler.OnCompilerChanged(false);
        }
    }
}
