namespace TeldaRia.Core.Common
{
    /// <summary>
    /// 统一封装的日志记录类: the log of TeldaRia.App.Common.Logger, also reachable as Log after
    /// <c>using static TeldaRia.Core.Common.Logger;</c>.
    /// </summary>
    public class Logger : TeldaRia.App.Common.Logger
    {
        public new static log4net.ILog Log
        {
            get { return TeldaRia.App.Common.Logger.Log; }
        }
    }
}
