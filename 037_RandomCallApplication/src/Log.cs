using log4net;
using System;
using System.IO;
using System.Reflection;

namespace RandomCall.Application
{
    /// <summary>
    /// LOG日志记录辅助类
    /// </summary>
    public class Log
    {
        public static readonly ILog Logger;

        /// <summary>
        /// The config path is relative to the base directory. Watching it applies edits without a
        /// restart.
        /// </summary>
        static Log()
        {
            //声明log4net容器对象
            Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            //载入配置文件
            log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Config\log4net.config")));
        }
    }
}
