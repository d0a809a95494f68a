/*
 * Wraps a pair of delegates as a WPF ICommand. Execute passes its parameter to the action, and
 * CanExecute passes it to the optional predicate. The class never raises change notifications
 * itself; it relies on CommandManager's requery event instead.
 */
using System;
using System.Windows.Input;

namespace TeldaRia.App.ClassManage
{
    public class CommandBase : ICommand
    {
        private readonly Action<object> ExcuteAction;
        private readonly Func<object, bool> CanExecuteAction;
        public event EventHandler CanExecuteChanged
        {
            // Handlers join CommandManager's global RequerySuggested event, so WPF re-checks
            // CanExecute after its own input and focus changes.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        public CommandBase(Action<object> excute)
            : this(excute, null)
        {

        }
        /// <summary>
        /// 初始化CommandBase 实例
        /// </summary>
        /// <param name="excute"></param>
        /// <param name="canExcute"></param>
        public CommandBase(Action<object> excute, Func<object, bool> canExcute)
        {
            this.CanExecuteAction = canExcute;
            this.ExcuteAction = excute;
        }
        /// <summary>
        /// 检查命令是否可以被执行，若CanExecuteAction为空，则可以执行
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter)
        {
            // With no predicate, for example when the one-argument constructor is used, the
            // command is always enabled.
            return (CanExecuteAction == null) || CanExecuteAction(parameter);
        }
        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            // If the action is null, Execute does nothing.
            ExcuteAction?.Invoke(parameter);
        }
    }
}
