/*
 * Wraps a delegate and an optional predicate as a WPF ICommand, so that view bindings can call
 * back into view-model code. Enablement is re-checked through CommandManager rather than by events
 * raised here.
 */
using System;
using System.Windows.Input;

namespace TeldaRia.App.StudentUpdate.Command
{
    /// <summary>
    /// 命令基类
    /// </summary>
    public class CommandBase : ICommand
    {
        private Action<object> ExcuteAction;
        private Func<object, bool> CanExecuteAction;
        /// <summary>
        /// 构造
        /// </summary>
        public CommandBase(Action<object> excute) : this(excute, null)
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        public CommandBase(Action<object> excute, Func<object, bool> canExcute)
        {
            CanExecuteAction = canExcute;
            ExcuteAction = excute;
        }

        /// <summary>
        /// 是否可以执行
        /// </summary>
        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always enabled; otherwise the predicate decides for
            // each parameter.
            return CanExecuteAction == null || CanExecuteAction(parameter);
        }

        /// <summary>
        /// 可执行变化事件
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Forwarding to RequerySuggested lets WPF re-ask CanExecute after input and focus
                // changes, so this class never raises the event itself.
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// 执行
        /// </summary>
        public void Execute(object parameter)
        {
            // A null action makes Execute do nothing.
            if (ExcuteAction != null)
            {
                ExcuteAction(parameter);
            }
        }
    }
}
