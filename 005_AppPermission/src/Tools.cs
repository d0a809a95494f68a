/*
 * Helpers for signing requests with DES and for rejecting blank string arguments.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace AppPermission
{
    public static class Tools
    {
        public static string DESEncrypt(string pToEncrypt, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Mode = CipherMode.ECB;
            byte[] toEncryptArray = Encoding.GetEncoding("GB2312").GetBytes(pToEncrypt);
            // DES takes an 8-byte key, so sKey must be 8 ASCII characters; any other length makes
            // the Key setter throw.
            des.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
            des.IV = ASCIIEncoding.ASCII.GetBytes(sKey);

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);

            cs.Write(toEncryptArray, 0, toEncryptArray.Length);
            // Flushing adds PKCS7 padding up to whole 8-byte blocks; for example, a 14-byte input
            // encrypts to 16 bytes.
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();
            foreach (Byte b in ms.ToArray())
            {
                // Each byte becomes two uppercase hex digits, so 0x0A gives 0A and 16 bytes give
                // 32 characters.
                ret.AppendFormat("{0:X2}", b);
            }
            return ret.ToString();
        }

        /// <summary>
        /// 判断字符串为空时抛出异常
        /// </summary>
        /// <param name="str">需要判断的字符串</param>
        public static void ThrowIfNull(string str)
        {
            // Throws for null, empty and whitespace-only strings alike.
            if (String.IsNullOrEmpty(str) || String.IsNullOrWhiteSpace(str))
            {
                throw new ArgumentNullException("str");
            }
        }
    }
}
