using System;
using System.IO;
using log4net;
using log4net.Config;

namespace TeldaRia.Log
{
    /// <summary>
    /// The viewer's log4net logger, configured from Config\log4net.config beside the program.
    /// </summary>
    public class Log
    {
        public static ILog Logger;

        static Log()
        {
            XmlConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "log4net.config")));
            Logger = LogManager.GetLogger("PictureView");
        }
    }
}
