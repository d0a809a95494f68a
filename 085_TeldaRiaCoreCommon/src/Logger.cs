namespace TeldaRia.Core.Common
{
    /// <summary>
    /// 统一封装的日志记录类: Logger.Log is the log of TeldaRia.App.Common.Logger.
    /// </summary>
    public class Logger : TeldaRia.App.Common.Logger
    {
    }
}
