/*
 * Wraps delegates as WPF commands, one form without a parameter and a generic one whose parameter
 * is converted to its type first. Both pass CanExecuteChanged subscribers to
 * CommandManager.RequerySuggested, so WPF asks CanExecute again on its own requery passes.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace PuCommon.Views.Helpers
{
    public class CustomRelayCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public CustomRelayCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// With no canExecute delegate the command is always enabled.
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();

        public void Execute(object parameter) => _execute();
    }

    /// <summary>
    /// A command with a parameter. A XAML CommandParameter comes as text; it is converted to the
    /// parameter's type (an enum name, a number) before the action gets it.
    /// </summary>
    public class CustomRelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public CustomRelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(Convert(parameter));

        public void Execute(object parameter) => _execute(Convert(parameter));

        /// <summary>
        /// Null gives default(T), such as 0 for int. A value already of type T passes as is.
        /// Anything else goes through the type's converter, so "5" becomes 5 for int, and text the
        /// converter cannot read throws from CanExecute as well as from Execute.
        /// </summary>
        private static T Convert(object parameter)
        {
            if (parameter == null) return default;
            if (parameter is T value) return value;
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(parameter);
        }
    }
}
