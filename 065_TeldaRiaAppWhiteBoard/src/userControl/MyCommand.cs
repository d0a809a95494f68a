/*
 * An ICommand that runs a parameterless action and ignores the command parameter.
 */
using System;
using System.Windows.Input;

namespace TeldaRia.App.WhiteBoard.userControl
{
    /// <summary>
    /// A command that always runs its action.
    /// </summary>
    public class MyCommand : ICommand
    {
        private readonly Action _action;

        public MyCommand(Action action)
        {
            _action = action;
        }

        /// <summary>
        /// The empty accessors drop every handler, so the command never signals a change, and
        /// CanExecute is constant anyway.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action();
        }
    }
}
