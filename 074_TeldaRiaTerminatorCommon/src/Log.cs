using System.Configuration;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Config;

namespace TeldaRia.Terminator.Common {
    public class Log {
        public static readonly ILog Logger;
        static Log() {
            Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            LoadLog4netConfig();
        }

        private static void LoadLog4netConfig() {
            // Throws if the configDir setting is missing, since Path.Combine rejects null.
            string loggerFilePath = Path.Combine(ConfigurationManager.AppSettings["configDir"], "log4net.terminator.config");
            // Without the file, log4net stays unconfigured and logging calls do nothing.
            if (File.Exists(loggerFilePath)) {
                var fileinfo = new FileInfo(loggerFilePath);
                XmlConfigurator.ConfigureAndWatch(fileinfo);
            }
        }
    }
}
