using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace TeldaRia.View.Main
{
    public static class CryptoHelper
    {
        /// <summary>
        /// DES (CBC, the key is also the IV) of the UTF-8 text, as Base64.
        /// </summary>
        public static string DESEncrypt(string text, byte[] key)
        {
            using (var des = new DESCryptoServiceProvider { Key = key, IV = key })
            using (var ms = new MemoryStream())
            {
                using (var cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}
