namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 浏览方式
    /// local: 表示访问当前Web工程资源
    /// http:  表示访问资源的方式是http
    /// </summary>
    public enum BrowserUriScheme
    {
        /// <summary>
        /// Default value is local, the first member.
        /// </summary>
        local,
        http
    }
}
