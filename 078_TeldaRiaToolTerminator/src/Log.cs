/*
 * Holds one shared log4net logger, created when the class is first used, and configures log4net
 * from an XML file when that file exists.
 */
using log4net;
using System.IO;
using System.Reflection;

namespace TeldaRia.Tool.Terminator
{
    public class Log
    {
        /// <summary>
        /// The logger.
        /// </summary>
        public static readonly ILog Logger;

        static Log()
        {
            Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
            LoadLog4netConfig();
        }

        private static void LoadLog4netConfig()
        {
            // The config folder sits beside the assembly's own folder, so an assembly in
            // C:\App\bin reads C:\App\config\log4net.terminator.config.
            var teldariaDir = Directory.GetParent(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)).FullName;
            var logConfigPath = Path.Combine(teldariaDir, "config\\log4net.terminator.config");
            if (File.Exists(logConfigPath))
            {
                log4net.Config.XmlConfigurator.ConfigureAndWatch(new FileInfo(logConfigPath));
            }
        }
    }
}
