/*
 * Provides one shared log4net logger, named after the Logger class.
 */
using System.Reflection;
using log4net;

namespace RemoteControl
{
    public class Logger
    {
        public static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
