/*
 * Undo entry that also records which compiler view model its change affects, so the compiler-aware
 * undo manager can collect the affected compilers and notify them.
 */
#region Using

using System;

using MeldaRo.Tools.Undo;
using MeldaRo.ProjectConfiguration.LogicConfiguration;

#endregion

namespace MeldaRo.ProjectConfiguration.Undo
{
    internal class CompileableUndoItem : UndoItem
    {
        #region Construction

        public CompileableUndoItem(Action<object, EventArgs> undoAction, Action<object, EventArgs> redoAction,
            object undoSender = null, object redoSender = null, EventArgs undoEventArgs = null,
            EventArgs redoEventArgs = null, CompilerViewModel compiler = null)
            : base(undoAction, redoAction, undoSender, redoSender, undoEventArgs, redoEventArgs)
        {
            // Without an explicit compiler, the current station's compiler is captured here at
            // construction, not later when the undo or redo runs.
            Compiler = (compiler ?? Project.CurrentProject.CurrentStation.Compiler);
        }

        #endregion Construction

        #region Properties

        public CompilerViewModel Compiler { get; private set; }

        #endregion Properties
    }
}
