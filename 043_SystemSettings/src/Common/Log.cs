/*
 * Configures log4net once, from the file named by the Log4net app setting relative to the
 * application base directory, and exposes one shared logger through Logger.
 */
using log4net;
using System;
using System.Configuration;
using System.IO;
using System.Reflection;

namespace SystemSettings.Common
{
    /// <summary>
    /// 日志记录静态工具类
    /// </summary>
    public sealed class Log
    {
        /// <summary>
        /// 公开的静态log对象
        /// </summary>
        public static ILog Logger { get; private set; }

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static Log()
        {
            LoadConfig();
        }

        /// <summary>
        /// 加载配置文件
        /// </summary>
        private static void LoadConfig()
        {
            // ConfigureAndWatch also reloads the settings whenever that file changes.
            log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["Log4net"])));
            // The logger is named after the Log type itself, so every message goes out under that
            // one name.
            Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Logger.Info("已加载日志配置");
        }
    }
}
