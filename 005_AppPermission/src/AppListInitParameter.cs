using System;

namespace AppPermission
{
    /// <summary>
    /// This is a struct, so each holder gets its own copy of these fields. The array inside is
    /// still shared.
    /// </summary>
    public struct AppListInitParameter
    {
        /// <summary>
        /// WEBApi地址
        /// </summary>
        public Uri baseUrl;

        /// <summary>
        /// 应用标识
        /// </summary>
        public string appKey;

        /// <summary>
        /// 用户唯一标识
        /// </summary>
        public string userId;

        /// <summary>
        /// 本地应用版本
        /// </summary>
        public AppVersion[] appVerParameter;
    }
}
