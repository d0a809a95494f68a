namespace TeldaRia.Terminator.Zalbenix.Model
{
    /// <summary>
    /// 请求服务器返回的数据结果.
    /// </summary>
    public class ServerResult
    {
        /// <summary>
        /// 获取/设置请求是否成功，成功为true,否则为false.
        /// </summary>
        public bool result { get; set; }

        /// <summary>
        /// 获取/设置服务器返回的数据，当服务器执行请求成功时，此属性不为null.否则，为null.
        /// </summary>
        public ServerClassData data { get; set; }

        /// <summary>
        /// 获取/设置服务器返回的错误信息提示.
        /// </summary>
        public string msg { get; set; }
    }
}
