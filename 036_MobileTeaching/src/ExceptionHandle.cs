/*
 * Hooks process-wide exception events on the current AppDomain so that exceptions are written to
 * the shared log4net logger. RegisterExceptionHandleLog is meant to be called once at startup,
 * because each further call subscribes both handlers again and doubles every log entry.
 */
using log4net;
using System;
using System.Runtime.ExceptionServices;

namespace MobileTeaching
{
    /// <summary>
    /// 异常处理类
    /// </summary>
    class ExceptionHandle
    {
        /// <summary>
        /// 注册非web程序全局异常
        /// </summary>
        internal static void RegisterExceptionHandleLog()
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.FirstChanceException += CurrentDomain_FirstChanceException;
            currentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        /// <summary>
        /// 第一次异常记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            // This runs at every throw, before any catch block is searched, so exceptions that are
            // later caught and swallowed elsewhere are still logged here.
            Logger.Log?.Error("Handled By FirstChanceException:", e.Exception);
        }

        /// <summary>
        /// 全局异常处理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = e.ExceptionObject as Exception;
            Logger.Log?.Error($"Handled By CurrentDomain_UnhandledException:公共语言运行时是否即将终止:{e.IsTerminating}", ex);
        }
    }
}
