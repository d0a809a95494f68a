/*
 * Exposes one log4net logger through static methods. The static constructor runs before the first
 * log call. If a log4net.terminator.config file exists in the directory named by the configDir app
 * setting, it loads that file and watches it for changes.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Config;

namespace TeldaRia.Terminator.Common.Log {
    public static class Logger {
        private static readonly ILog _log;
        static Logger() {
            // Inside the static constructor, GetCurrentMethod's declaring type is Logger, so the
            // logger takes Logger's type name.
            _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            LoadLog4netConfig();
        }

        private static void LoadLog4netConfig() {
            // If configDir is absent, Path.Combine receives null and throws, which surfaces as a
            // TypeInitializationException on first use of Logger.
            string loggerFilePath = Path.Combine(ConfigurationManager.AppSettings["configDir"], "log4net.terminator.config");
            if (File.Exists(loggerFilePath)) {
                var fileinfo = new FileInfo(loggerFilePath);
                XmlConfigurator.ConfigureAndWatch(fileinfo);
            }
        }

        public static void Debug(object message) { _log.Debug(message); }
        public static void Info(object message) { _log.Info(message); }
        public static void Warn(object message, Exception e) { _log.Warn(message, e); }
        public static void Error(object message, Exception e = null) { _log.Error(message, e); }
    }
}
