/*
 * A fixed tree item with the "24_Add" icon. It exposes a RelayCommand built from the execute and
 * can-execute delegates passed in by the caller.
 */
using System;
using System.Windows.Input;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.Tools;
namespace MeldaRo.ProjectConfiguration
{
    public class LibraryButtonViewModel : FixedConfigurationItem
    {
        public LibraryButtonViewModel(string name, Action<object> executeAction, Predicate<object> canExecuteAction)
            : base("24_Add", name)
        {
            CreateNewConfigItem = new RelayCommand(executeAction, canExecuteAction);
        }

        public ICommand CreateNewConfigItem { get; private set; }
    }
}
