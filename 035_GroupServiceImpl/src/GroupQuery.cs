/*
 * Reads grouping data either from a local JSON file or from JSON downloaded from a URI, and is
 * exported through MEF as the IGroupQuery implementation. Both overloads deserialize with
 * Json.NET. The file overload returns null when the file does not exist. The URI overload logs any
 * download or parsing exception and returns null in that case.
 */
using System;
using System.Text;
using System.ComponentModel.Composition;
using GroupService.Interface;
using System.Net;
using Newtonsoft.Json;
using GroupService.Interface.Model.Download;
using GroupService.Interface.Model;
using System.Reflection;
using log4net;
using System.IO;

namespace GroupService.Impl
{
    [Export(typeof(IGroupQuery))]
    public class GroupQuery : IGroupQuery
    {
        #region IGroupQuery 成员

        /// <summary>
        /// 反序列化本地分组文件
        /// </summary>
        /// <param name="localFileFulleName">本地分组文件路径</param>
        /// <returns></returns>
        public ClassTransModel Query(string localFileFulleName)
        {
            // A missing file returns null rather than throwing, so callers must check for null
            // before using the model.
            if (!File.Exists(localFileFulleName))
            {
                return null;
            }
            using (StreamReader sr = File.OpenText(localFileFulleName))
            {
                // The whole file is read as one string; malformed JSON throws out of this method
                // instead of being logged as in the URI overload.
                return JsonConvert.DeserializeObject<ClassTransModel>(sr.ReadToEnd());
            }
        }
        /// <summary>
        /// 反序列化下载的文件
        /// </summary>
        /// <param name="uri">下载地址</param>
        /// <returns>下载是否成功</returns>
        public ResponseMessage Query(Uri uri)
        {
            DownloadResponseMessage result = null;
            try
            {
                using (WebClient wc = new WebClient())
                {
                    byte[] responseArray = wc.DownloadData(uri);
                    // The downloaded bytes are always decoded as UTF-8, whatever charset the
                    // server declares.
                    result = JsonConvert.DeserializeObject<DownloadResponseMessage>(Encoding.UTF8.GetString(responseArray));
                }
            }
            catch (Exception e)
            {
                // The logger is only created on the failure path.
                ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
                log.Error("请求分组信息时异常.", e);
            }
            // The result stays null whenever the download or deserialization threw.
            return result;
        }
        #endregion
    }
}
