using System;
using System.Windows.Input;

namespace MeldaRo.Tools
{
    /// <summary>
    /// A command that runs the given action with the command parameter, when the optional condition allows it; the
    /// condition is asked again whenever WPF re-queries its commands.
    /// </summary>
    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
            : base(execute, canExecute)
        {
        }
    }

    /// <summary>A <see cref="RelayCommand"/> whose parameter is of type <typeparamref name="T"/>.</summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> myExecute;
        private readonly Predicate<T> myCanExecute;

        public RelayCommand(Action<T> execute, Predicate<T> canExecute = null)
        {
            myExecute = execute;
            myCanExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return myCanExecute == null || myCanExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            myExecute((T)parameter);
        }
    }
}
