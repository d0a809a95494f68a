// Stand-in for the Aliyun OSS object storage that 072 uploads images to (TeldaRia.Core.Common.AliyunSDK,
// the project's wrapper of the OSS SDK): these machines reach no cloud. An object is stored as a file
// at its key under a local folder, ALIYUN_OSS_DIR or else <temp>/aliyun-oss; its address is the
// device's httpURL followed by the key.
using System;
using System.IO;
using System.Security.Cryptography;

namespace TeldaRia.Core.Common.AliyunSDK
{
    public class FtpBase
    {
        private readonly string _httpUrl, _objectKey, _localFile;

        public FtpBase(string accessKeyId, string accessKeySecret, string httpUrl, string objectKey, string localFile)
        {
            _httpUrl = httpUrl;
            _objectKey = objectKey;
            _localFile = localFile;
        }

        public string OSS_ENDPOINT { get; set; }

        /// <summary>Stores the file; returns its ETag (MD5), or null when it could not be stored.</summary>
        public string PutFile()
        {
            try
            {
                var target = Path.Combine(Environment.GetEnvironmentVariable("ALIYUN_OSS_DIR") ?? Path.Combine(Path.GetTempPath(), "aliyun-oss"), _objectKey);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(_localFile, target, true);
                using (var md5 = MD5.Create())
                using (var s = File.OpenRead(target))
                    return BitConverter.ToString(md5.ComputeHash(s)).Replace("-", "");
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string GetUrl()
        {
            return _httpUrl.TrimEnd('/') + "/" + _objectKey;
        }
    }
}
