/*
 * Wraps a delegate as a WPF command that can always run and passes the command parameter straight
 * to it.
 */
using System;
using System.Windows.Input;

namespace RallaVik.Migration.Common.UI.Controls
{
    /// <summary>
    /// A command that always runs its action with the command parameter.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public RelayCommand(Action<object> execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// Subscribers are forwarded to CommandManager.RequerySuggested, so WPF's own requery cycle
        /// raises the event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
