/*
 * Wraps a delegate as a WPF ICommand, with an optional predicate deciding whether it may run, and
 * leaves change notifications to CommandManager's requery cycle.
 */
using System;
using System.Windows.Input;

namespace TeldaRia.App.ScreenRecord.Command
{
    public class CommandBase : ICommand
    {
        private Action<object> ExcuteAction;

        private Func<object, bool> CanExecuteAction;

        /// <summary>
        /// Handlers are forwarded to CommandManager.RequerySuggested, so this command never raises
        /// the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public CommandBase(Action<object> excute)
            :this(excute,null)
        {

        }
        public CommandBase(Action<object> excute, Func<object, bool> canExcute)
        {
            CanExecuteAction = canExcute;
            ExcuteAction = excute;
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate, the command is always executable.
            return CanExecuteAction == null || CanExecuteAction.Invoke(parameter);
        }

        public void Execute(object parameter)
        {
            // A null action makes Execute a no-op.
            ExcuteAction?.Invoke(parameter);
        }
    }
}
