using System.Security.Cryptography;
using System.Text;

namespace TeldaRia.Core.Common
{
    public static class CryptographyHelper
    {
        /// <summary>
        /// DES (ECB, key as IV) of the GB2312 bytes, as upper-case hex: AppPermission's Tools.
        /// </summary>
        public static string DESEncrypt(string text, string key)
        {
            return AppPermission.Tools.DESEncrypt(text, key);
        }

        /// <summary>
        /// MD5 of the UTF-8 bytes as lower-case hex.
        /// </summary>
        public static string MD5(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (var b in md5.ComputeHash(Encoding.UTF8.GetBytes(text))) sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }
    }
}
