/*
 * Wraps a pair of delegates as a WPF ICommand. Execute passes the parameter to the action and
 * CanExecute asks the predicate. CanExecuteChanged is forwarded to
 * CommandManager.RequerySuggested, so bound controls check availability again whenever WPF
 * suggests a requery.
 */
using System;
using System.Windows.Input;

namespace TeldaRia.App.ClassroomRecord.Command
{
    public class CommandBase : ICommand
    {
        private Action<object> ExcuteAction;
        private Func<object, bool> CanExecuteAction;

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public CommandBase(Action<object> excute)
            : this(excute, null)
        {

        }

        /// <summary>
        /// 初始化一个命令对象
        /// </summary>
        /// <param name="excute">指定执行命令时所做的内容</param>
        /// <param name="canExcute">指定指令是否可执行</param>
        public CommandBase(Action<object> excute, Func<object, bool> canExcute)
        {
            CanExecuteAction = canExcute;
            ExcuteAction = excute;
        }

        public bool CanExecute(object parameter)
        {
            // A null predicate means the command is always enabled.
            return CanExecuteAction == null || CanExecuteAction(parameter);
        }

        public void Execute(object parameter)
        {
            // With a null action, Execute does nothing.
            if (ExcuteAction != null)
                ExcuteAction(parameter);
        }
    }
}
