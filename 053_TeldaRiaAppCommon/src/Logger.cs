/*
 * Sets up log4net on first use of Logger, when the static constructor runs. It creates a data
 * folder under the user's local application data and writes two log4net config files there, both
 * built from one embedded template. It also points the Countdown plugin's config at the second
 * file, then configures log4net from the first and exposes the result through Log. The order is
 * required: the config file must exist before it is loaded.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using log4net;
using log4net.Config;

namespace TeldaRia.App.Common
{
    /// <summary>
    /// 统一封装的日志记录类
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// 日志记录器
        /// </summary>
        public static ILog Log;
        /// <summary>
        /// 日志配置信息的保存目录
        /// </summary>
        private static string MobileTeachingAppDataPath;
        /// <summary>
        /// Config subfolder of the data folder; it holds both generated config files.
        /// </summary>
        private static string MobileTeachingAppDataConfigPath;

        /// <summary>
        /// Any exception thrown here makes the Logger type unusable for the rest of the process,
        /// since a failed static constructor is not retried.
        /// </summary>
        static Logger()
        {
            MobileTeachingAppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                                     "beikedashi_xulrunner",
                                                     "mobileteaching");
            MobileTeachingAppDataConfigPath = Path.Combine(MobileTeachingAppDataPath, "config");
            if (!Directory.Exists(MobileTeachingAppDataPath))
            {
                Directory.CreateDirectory(MobileTeachingAppDataPath);
            }
            //创建MobileTeaching的日志配置文件
            CreateMobileTeachingLog4NetConfigFile();
            //创建倒计时插件的日志配置文件
            CreateCountLog4netConfigFile();
            //加载日志配置
            LoadLog4NetConfig();
        }
        /// <summary>
        /// 新建MobileTeaching的日志记录的配置文件
        /// </summary>
        private static void CreateMobileTeachingLog4NetConfigFile()
        {
            if (!Directory.Exists(MobileTeachingAppDataConfigPath))
            {
                Directory.CreateDirectory(MobileTeachingAppDataConfigPath);
            }
            string log4NetConfigFile = Path.Combine(MobileTeachingAppDataConfigPath, "log4net.config");
            // An existing file is kept unchanged, so local edits survive, but later changes to the
            // embedded template are never applied.
            if (File.Exists(log4NetConfigFile))
            {
                return;
            }
            //加载资源中内嵌的日志配置文件
            var loadXDocument = XDocument.Load(
                Assembly.GetExecutingAssembly().GetManifestResourceStream("TeldaRia.App.Common.Config.log4net.config"));
            // The template must contain configuration/log4net, or the chained Element calls throw.
            // Only appenders with a file element are changed.
            foreach (var appender in loadXDocument.Element("configuration").Element("log4net").Elements("appender"))
            {
                var file = appender.Element("file");
                if (file != null)
                {
                    // Relative paths are anchored to the data folder, e.g. "log\a.txt" becomes
                    // "<data>\log\a.txt". An absolute value is left as it is, because Path.Combine
                    // returns the second path when it is rooted.
                    file.SetAttributeValue("value",
                                           Path.Combine(MobileTeachingAppDataPath,
                                                        appender.Element("file").Attribute("value").Value));
                }
            }
            loadXDocument.Save(log4NetConfigFile);
        }
        /// <summary>
        /// 新建Countdown倒计时插件的日志记录的配置文件
        /// </summary>
        private static void CreateCountLog4netConfigFile()
        {
            string log4NetConfigFileName = "log4net.Countdown.config";
            if (!Directory.Exists(MobileTeachingAppDataConfigPath))
            {
                Directory.CreateDirectory(MobileTeachingAppDataConfigPath);
            }
            string log4NetConfigFile = Path.Combine(MobileTeachingAppDataConfigPath,
                                                    log4NetConfigFileName);
            if (File.Exists(log4NetConfigFile))
            {
                // Returning here also skips the Countdown.exe.config update below, so the plugin
                // config is only rewritten when this file is first created.
                return;
            }
            //加载资源中内嵌的日志配置文件
            using (
                Stream stream =
                    Assembly.GetExecutingAssembly().GetManifestResourceStream("TeldaRia.App.Common.Config.log4net.config"))
            {
                XDocument loadXDocument = XDocument.Load(stream);
                foreach (var appender in loadXDocument.Element("configuration").Element("log4net").Elements("appender"))
                {
                    var file = appender.Element("file");
                    if (file != null)
                    {
                        // Prefixes are tested in the order Debug, Warn, Error, ignoring case, e.g.
                        // "WarnFileAppender" goes to the Warn folder. Each appender needs a name
                        // attribute.
                        if (appender.Attribute("name").Value.StartsWith("Debug", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // The trailing separator makes this value a directory, not a file
                            // name.
                            file.SetAttributeValue("value", Path.Combine(MobileTeachingAppDataPath, @"log\Countdown\Debug\"));
                        }
                        else if (appender.Attribute("name").Value.StartsWith("Warn", StringComparison.CurrentCultureIgnoreCase))
                        {
                            file.SetAttributeValue("value", Path.Combine(MobileTeachingAppDataPath, @"log\Countdown\Warn\"));
                        }
                        else if (appender.Attribute("name").Value.StartsWith("Error", StringComparison.CurrentCultureIgnoreCase))
                        {
                            file.SetAttributeValue("value", Path.Combine(MobileTeachingAppDataPath, @"log\Countdown\Error\"));
                        }
                        else
                        {
                            // Appenders matching none of the prefixes share one log.txt file.
                            file.SetAttributeValue("value", Path.Combine(MobileTeachingAppDataPath, @"log\Countdown\log.txt"));
                        }
                    }
                }
                loadXDocument.Save(log4NetConfigFile);
            }
            //更新倒计时配置文件里的日志配置地址
            string countConfigFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"Plugins", "Countdown", "Countdown.exe.config");
            // If the plugin is not installed, only the log config file is written.
            if (File.Exists(countConfigFile))
            {
                var loadXDocument = XDocument.Load(countConfigFile);
                // Only the first add element under appSettings is changed, whatever its key. Its
                // value becomes the full path of the Countdown log config.
                loadXDocument.Element("configuration").Element("appSettings").Element("add").SetAttributeValue("value",
                                                                                                               log4NetConfigFile);
                loadXDocument.Save(countConfigFile);
            }
        }

        /// <summary>
        /// 加载日志配置
        /// </summary>
        private static void LoadLog4NetConfig()
        {
            //加载log4net配置文件
            XmlConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(MobileTeachingAppDataPath, "config", "log4net.config")));
            // The declaring type is Logger, so every message is logged under Logger's name, not
            // under the calling class.
            Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            Log.Info("已加载日志配置");
        }

    }
}
