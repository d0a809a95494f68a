namespace TeldaRia.Core.Interface
{
    /// <summary>
    /// 一个类似Uri的类，用来描述网页所在的位置。
    /// 例如: http://www.portal.example:8484/login
    /// 		Scheme:http
    /// 		AbsolutePath:"/login"
    /// </summary>
    public class BrowserUri
    {
        /// <summary>
        /// Symbol defaults to "?" and RelativePath to an empty string, so joining the parts never
        /// meets null there; Query, AbsolutePath and CertPath stay null until set.
        /// </summary>
        public BrowserUri()
        {
            this.Symbol = "?"; 
            this.RelativePath = "";
        }
        /// <summary>
        /// 访问方式
        /// </summary>
        public BrowserUriScheme Scheme;
        /// <summary>
        /// 访问路径
        /// </summary>
        public string AbsolutePath;
        /// <summary>
        /// 证书路径
        /// </summary>
        public string CertPath; 
        /// <summary>
        /// 相对路径
        /// </summary>
        public string RelativePath;
        /// <summary>
        /// 查询类型
        /// </summary>
        public string Symbol;
        /// <summary>
        /// 具体查询数据
        /// </summary>
        public string Query;

    }
}
