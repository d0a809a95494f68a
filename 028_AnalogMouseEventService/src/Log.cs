/*
 * Configures log4net once from Config\log4net.config under the application base directory. It
 * exposes a single shared logger through a static field.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Config;

namespace AnalogMouseEventService
{
    public class Log
    {
        public static ILog Logger;

        /// <summary>
        /// Runs before the first access to Logger, so callers always get the configured logger.
        /// </summary>
        static Log()
        {
            LoadLog4NetConfig();
        }

        private static void LoadLog4NetConfig()
        {
            // ConfigureAndWatch reapplies the file if it changes while the process runs.
            XmlConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Config\log4net.config")));
            Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Logger.Info("已加载日志配置");
        }
    }
}
