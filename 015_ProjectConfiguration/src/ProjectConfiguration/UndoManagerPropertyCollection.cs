using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using MeldaRo.ProjectConfiguration.LogicConfiguration;
using MeldaRo.ProjectConfiguration.Undo;
using MeldaRo.Tools.Undo;

namespace MeldaRo.ProjectConfiguration
{
    /// <summary>
    /// Base of the configuration items: raises <see cref="PropertyChanged"/>, marks the current project dirty (and,
    /// where the device configuration and so the project CRC changes, its verification void) and records property
    /// changes on <see cref="UndoManager.Current"/>. Undo sets the named property back to the old value through its
    /// setter, redo runs the change again; the "AndCompile" records also make the undo manager recompile.
    /// </summary>
    public class UndoManagerPropertyCollection : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises <see cref="PropertyChanged"/> and marks the project dirty.</summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChangedNotDirty(propertyName);
            Project project = Project.CurrentProject;
            if (project != null)
            {
                project.IsProjectDirty = true;
            }
        }

        /// <summary>Raises <see cref="PropertyChanged"/> for a change that is not saved with the project.</summary>
        protected void OnPropertyChangedNotDirty([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Like <see cref="OnPropertyChanged"/>; the project is no longer the verified one.</summary>
        protected void OnPropertyAndProjectCrcChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(propertyName);
            Project.CurrentProject?.ResetVerifiedToken();
        }

        /// <summary>Carries out <paramref name="action"/> (which sets the property to the new value) and records it as one step.</summary>
        protected void AddToUndoManager<T>(string propertyName, T oldValue, T newValue, Action action)
        {
            if (Equals(oldValue, newValue))
            {
                return;
            }

            // What the action records itself (the names that follow this one) is part of the same step.
            using (UndoManager.Current.CreateDisposableCollection())
            {
                action();
                UndoManager.Current.AddItem(new UndoItem((s, e) => SetPropertyValue(propertyName, oldValue), (s, e) => action()), false);
            }
        }

        protected void AddToUndoManager<T>(T oldValue, T newValue, Action action, [CallerMemberName] string propertyName = null)
        {
            AddToUndoManager(propertyName, oldValue, newValue, action);
        }

        /// <summary>
        /// Like <see cref="AddToUndoManager{T}(string,T,T,Action)"/>; <paramref name="compiler"/> (by default the one of
        /// the current station) compiles again after the change, its undo and its redo.
        /// </summary>
        protected void AddToUndoManagerAndCompile<T>(string propertyName, T oldValue, T newValue, Action action, CompilerViewModel compiler = null)
        {
            if (Equals(oldValue, newValue))
            {
                return;
            }

            // What the action records itself (the names that follow this one) is part of the same step.
            using (UndoManager.Current.CreateDisposableCollection())
            {
                action();
                UndoManager.Current.AddItem(new CompileableUndoItem((s, e) => SetPropertyValue(propertyName, oldValue), (s, e) => action(), compiler: compiler), false);
            }
        }

        protected void AddToUndoManagerAndCompile<T>(T oldValue, T newValue, Action action, [CallerMemberName] string propertyName = null)
        {
            AddToUndoManagerAndCompile(propertyName, oldValue, newValue, action);
        }

        private void SetPropertyValue(string propertyName, object value)
        {
            PropertyInfo property = GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            property?.SetValue(this, value, null);
        }
    }
}
