/*
 * Holds one log4net logger, named after Log, for the whole application and configures it from the
 * file named by the appSettings key log4NetConfigFile, reloading it when that file changes.
 */
using System.Reflection;
using log4net;
using System.IO;
using log4net.Config;
using System.Configuration;

namespace Countdown_V2
{
    public class Log
    {
       public static readonly ILog Logger;

       static Log()
       {
          Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
          XmlConfigurator.ConfigureAndWatch(new FileInfo(ConfigurationManager.AppSettings["log4NetConfigFile"]));
       }
    }
}
