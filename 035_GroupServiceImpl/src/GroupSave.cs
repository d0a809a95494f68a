/*
 * Sends grouping data outward and is exported through MEF as IGroupSave. Upload serializes a
 * GroupModel to JSON, posts it as a form field and parses the server's JSON reply. SaveToFile
 * writes a ClassTransModel as JSON to a file, the same form GroupQuery's file overload
 * deserializes.
 */
using System;
using System.Text;
using System.ComponentModel.Composition;
using GroupService.Interface;
using GroupService.Interface.Model.Upload;
using System.Net;
using Newtonsoft.Json;
using GroupService.Interface.Model;
using GroupService.Interface.Model.Download;
using System.Reflection;
using log4net;
using System.IO;

namespace GroupService.Impl
{
    [Export(typeof(IGroupSave))]
    public class GroupSave : IGroupSave
    {
        #region IGroupSave 成员

        /// <summary>
        /// 上传分组信息
        /// </summary>
        /// <param name="message">需要上传的分组信息</param>
        /// <param name="uri">上传的URl</param>
        /// <returns></returns>
        public ResponseMessage Upload(Uri uri, GroupModel message)
        {
            // The preset failure message is what the caller gets if any step throws before the
            // reply is parsed.
            ResponseMessage result = new ResponseMessage { msg = "上传失败" };
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    string messageStr = JsonConvert.SerializeObject(message);
                    // The JSON is URL-encoded into a single form field named params to match the
                    // form Content-Type; for example {"a":1} becomes params=%7B%22a%22%3A1%7D.
                    byte[] postData = Encoding.UTF8.GetBytes("params=" + WebUtility.UrlEncode(messageStr));
                    byte[] responseArray = wc.UploadData(uri, "POST", postData);
                    result = JsonConvert.DeserializeObject<ResponseMessage>(Encoding.UTF8.GetString(responseArray));
                }
                return result;
            }
            catch (Exception e)
            {
                ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
                log.Error("上传分组信息时异常.", e);
                // Because the assignment on the reply happens only after a successful parse, an
                // exception here returns the preset failure message.
                return result;
            }
        }
        /// <summary>
        /// 保存实体分组信息到文件
        /// </summary>
        /// <param name="cem">实体分组类集合</param>
        /// <param name="entityFileFullName">文件路径</param>
        public void SaveToFile(ClassTransModel cem, string entityFileFullName)
        {
            string folderPath = Path.GetDirectoryName(entityFileFullName);
            // GetDirectoryName gives an empty or null result for a bare file name, so the check
            // skips directory creation there.
            if (!string.IsNullOrEmpty(folderPath) && !Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            string cemJson = JsonConvert.SerializeObject(cem);

            // This StreamWriter constructor overwrites any existing file. The trailing newline
            // from WriteLine is harmless when the JSON is read back.
            using (StreamWriter sw = new StreamWriter(entityFileFullName))
            {
                sw.WriteLine(cemJson);
            }
        }
        #endregion
    }
}
