using System;
using System.Windows.Input;

namespace RandomCall.Application.Commands
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public RelayCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Always executable and CanExecuteChanged is never raised, so bound controls stay enabled.
        /// </summary>
        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute(parameter);
    }
}
