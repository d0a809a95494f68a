/*
 * A WPF command that passes its parameter to a delegate and never disables its control.
 */
using System;
using System.Windows.Input;

namespace TeldaRia.App.AppCenter.Command
{
    /// <summary>
    /// 命令基类: runs its action; CanExecute is always true.
    /// </summary>
    public class CommandBase : ICommand
    {
        private readonly Action<object> _execute;

        public CommandBase(Action<object> execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// Handlers join CommandManager.RequerySuggested, so WPF asks CanExecute again on its
        /// requery passes, and the answer here is always true.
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
            // A null delegate makes Execute do nothing.
            _execute?.Invoke(parameter);
        }
    }
}
