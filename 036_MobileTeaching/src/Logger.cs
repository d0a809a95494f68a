/*
 * Sets up log4net once per process and exposes one shared logger through the static Log field.
 */
using log4net;
using log4net.Config;
using System;
using System.IO;

namespace MobileTeaching
{

  /// <summary>
  /// 日志记录
  /// </summary>
    public class Logger
    {
        /// <summary>
        /// 日志对象
        /// </summary>
        public static log4net.ILog Log;
 

        /// <summary>
        /// Runs once, on the first access to any Logger member, and that run fills Log.
        /// </summary>
        static Logger()
        {
            LoadLog4NetConfig();
        }
   
        /// <summary>
        /// 加载日志配置
        /// </summary>
        /// <returns></returns>
        private static void LoadLog4NetConfig()
        {

            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;

            // Reads Config/log4net.config under the application base directory and applies the
            // file again whenever it changes.
            XmlConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(baseDirectory, "Config", "log4net.config")));

            Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            Log.Info("已加载日志配置");
        }
    }

}
