/*
 * Writes pending behavior records to a local XML file and later uploads every saved XML file to an
 * FTP server. SaveLocalFile serializes the shared state in CommonFileDefine plus each record, then
 * clears the record list and renews the session Id so the next save starts a new file.
 * UploadLocalFile reads the server address from a config file, makes sure the dated remote folders
 * exist level by level with FtpIsExistsFile and MakeDir, and sends each file with UploadFile,
 * which builds its request through GetRequest. Errors inside either public path are caught and
 * discarded, so callers get no signal of failure.
 */
using BasicBehaviorRecord.Interface.Model;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace BasicBehaviorRecord
{
    internal static class UserActionService
    {
        private static string _fileExt = ".xml";
        /// <summary>
        /// Set on each save and only used within that save.
        /// </summary>
        private static string _fullFileName;

        internal static void SaveLocalFile()
        {
            // This check sits outside the try, so an empty AppId is the one failure the caller
            // sees.
            if (string.IsNullOrEmpty(CommonFileDefine.AppId))
            {
                throw new ArgumentNullException("AppId");
            }

            try
            {
                // The name is UserId, the current date as _yyyy-MM-dd_, the Id and .xml, so with
                // UserId u1 it looks like UserActions/u1_<date>_<32 hex>.xml; a relative
                // UserActionPath resolves against the current directory.
                _fullFileName = Path.Combine(CommonFileDefine.UserActionPath, CommonFileDefine.UserId + DateTime.Now.ToString("_yyyy-MM-dd_") + CommonFileDefine.Id + _fileExt);
                if (!Directory.Exists(CommonFileDefine.UserActionPath))
                {
                    Directory.CreateDirectory(CommonFileDefine.UserActionPath);
                }

                // A file with the same name is replaced rather than appended to.
                if (File.Exists(_fullFileName))
                {
                    File.Delete(_fullFileName);
                }

                CommonFileDefine.EndRecordTime = DateTime.Now;
                XElement xe = new XElement("UserUseData");
                xe.Add(new XElement("AppName", CommonFileDefine.AppId));
                xe.Add(new XElement("CurrentVersion", CommonFileDefine.CurrentVersion));
                xe.Add(new XElement("UserId", CommonFileDefine.UserId));
                xe.Add(new XElement("Id", CommonFileDefine.Id));
                xe.Add(new XElement("StartRecordTime", CommonFileDefine.StartRecordTime));
                xe.Add(new XElement("EndRecordTime", CommonFileDefine.EndRecordTime));
                xe.Add(new XElement("rely_hardware", CommonFileDefine.rely_hardware));
                xe.Add(new XElement("rely_os", CommonFileDefine.rely_os));
                xe.Add(new XElement("rely_os_version", CommonFileDefine.rely_os_version));
                xe.Add(new XElement("rely_soft", CommonFileDefine.rely_soft));
                xe.Add(new XElement("rely_soft_version", CommonFileDefine.rely_soft_version));
                XElement actionXml = new XElement("UserActionList");
                xe.Add(actionXml);
                foreach (var action in CommonFileDefine.UserActionList)
                {
                    XElement recordXml = new XElement("UserActionItem");
                    // ActKey joins ActId and Key with an underscore, e.g. ActId 3 and Key open
                    // give 3_open.
                    recordXml.Add(new XElement("ActKey", action.ActId + "_" + action.Key));
                    recordXml.Add(new XElement("ActTime", action.ActTime));
                    // The record's Value is stored as a Json.NET string, not as nested XML.
                    string actionStr = JsonConvert.SerializeObject(action.Value);
                    
                    // If building the data element throws, the message goes to the console and the
                    // item is still added without UserActionData.
                    try
                    {
                        XElement xeData = new XElement("UserActionData", actionStr);
                        recordXml.Add(xeData);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                    }


                    actionXml.Add(recordXml);
                }

                // The list is cleared and a new Id made before the document is written, so the
                // next save starts a fresh file holding only records added afterwards.
                CommonFileDefine.UserActionList.Clear();
                CommonFileDefine.Id = Guid.NewGuid().ToString("N");
                xe.Save(_fullFileName);
            }
            catch 
            {

            }
            
        }

        /// <summary>
        /// Recomputed on every read from the current date, e.g.
        /// Stat/Name/&lt;AppId&gt;/&lt;yyyy-MM-dd&gt;/, always ending with a slash.
        /// </summary>
        private static string RemotePathName
        {
            get
            {
                string currentDateStr = DateTime.Now.ToString("yyyy-MM-dd");
                return $"Stat/Name/{CommonFileDefine.AppId}/{currentDateStr}/";
            }
        }

        private static string RemotePath
        {
            get
            {
                string currentDateStr = DateTime.Now.ToString("yyyy-MM-dd");
                return $"Stat/Task/{CommonFileDefine.AppId}/{currentDateStr}/";
            }
        }

        internal static void UploadLocalFile()
        {
            try { 
                // A missing folder means nothing has been saved yet, so there is nothing to send.
                if(!Directory.Exists(CommonFileDefine.UserActionPath))
                {
                    return;
                }

                var paths = Directory.GetFiles(CommonFileDefine.UserActionPath);
                // Server host and port come from Config/userdatasvrinf.xml under the application
                // base directory; a missing file or element throws and is swallowed by the outer
                // catch, so no upload happens.
                string cfgFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "userdatasvrinf.xml");
                XElement xeCfg = XElement.Load(cfgFile);
                string host = xeCfg.Element("host").Value;
                string port = xeCfg.Element("port").Value;
                string userName = "statuploader";
                string psw = "<FTP_PASSWORD>";
                // Splitting the path, which ends in a slash, yields an empty last element that the
                // Count() - 1 bound skips. With AppId demo the loop checks Stat/, then Stat/Name/,
                // then Stat/Name/demo/, then that plus the date, creating each missing level in
                // order so every parent exists before its child.
                string[] dirArray = RemotePathName.Split('/');
                string dirCur = string.Empty;
                for (int i = 0; i < dirArray.Count() - 1; i++)
                {
                    if (string.IsNullOrEmpty(dirCur))
                    {
                        // Adding and then removing the leading slash leaves the first segment as
                        // Stat/ with no leading slash.
                        dirCur += "/" + dirArray[i]+"/";
                        dirCur = dirCur.Remove(0, 1);
                    }
                    else
                    {
                        dirCur += dirArray[i] + "/";
                    }
                    if (!FtpIsExistsFile(dirCur, host + ":" + port, userName, psw))
                    {
                        MakeDir(dirCur, host + ":" + port, userName, psw);
                    }
                }
                // Same walk for the Stat/Task tree, which UploadFile also targets.
                dirArray = RemotePath.Split('/');
                dirCur = string.Empty;
                for (int i = 0; i < dirArray.Count() - 1; i++)
                {
                    if (string.IsNullOrEmpty(dirCur))
                    {
                        dirCur += "/" + dirArray[i] + "/";
                        dirCur = dirCur.Remove(0, 1);
                    }
                    else
                    {
                        dirCur += dirArray[i] + "/";
                    }

                    if (!FtpIsExistsFile(dirCur, host + ":" + port, userName, psw))
                    {
                        MakeDir(dirCur, host + ":" + port, userName, psw);
                    }

                }
                foreach (var strPath in paths)
                {
                    // Only .xml files are sent; other files in the folder are left alone.
                    if (strPath.EndsWith(_fileExt))
                    {
                        FileInfo targetFile = new FileInfo(strPath);
                        // The file is deleted only when both the Task and the Name uploads
                        // succeed; the && skips the Name upload if the Task upload fails, and a
                        // file that is kept is sent to both trees again on the next call.
                        if (UploadFile(targetFile, RemotePath, host + ":" + port, userName, psw)
                            && UploadFile(targetFile, RemotePathName, host + ":" + port, userName, psw))
                        {
                            File.Delete(strPath);
                        }
                    }
                }
            }
            catch 
            {
                
            }
        }

        private static bool UploadFile(FileInfo fileinfo, string targetDir, string hostname, string username, string password)
        {
            try
            {
                // A blank target folder is treated as a failed upload.
                if (targetDir.Trim() == "")
                {
                    return false;
                }
                String fileName = fileinfo.Name;
                FtpWebRequest reqFTP = GetRequest("FTP://" + hostname + "/" + targetDir + "/" + fileName, username, password);
                reqFTP.Method = "STOR";
                reqFTP.UseBinary = true;
                bool b = false;
                try
                {
                    // Passive mode is used only when the UsePassive app setting parses as true; a
                    // missing or unparsable value leaves b false, so active mode is the default.
                    String passive = ConfigurationManager.AppSettings["UsePassive"];
                    if (!string.IsNullOrEmpty(passive))
                    {
                        Boolean.TryParse(passive, out b);
                    }
                }
                catch { }
                reqFTP.UsePassive = b;
                reqFTP.ContentLength = fileinfo.Length;
                int buffLength = 2048;
                byte[] buff = new byte[buffLength];
                int contentLen;
                FileStream fs = fileinfo.OpenRead();
                try
                {
                    Stream strm = reqFTP.GetRequestStream();
                    try
                    {
                        // Copies in 2048-byte chunks until a read returns fewer bytes than the
                        // buffer; a 5000-byte file goes as 2048, 2048 and 904.
                        do
                        {
                            contentLen = fs.Read(buff, 0, buffLength);
                            strm.Write(buff, 0, contentLen);
                        }
                        while (contentLen >= buffLength);
                        strm.Close();
                    }
                    finally 
                    {
                        if (strm != null)
                        {
                            strm.Dispose();
                        }
                    }
                }
                finally
                {
                    if (fs != null)
                    {
                        fs.Dispose();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a null request from GetRequest, is logged as a warning
                // and reported as false, so the caller keeps the local file.
                CommonFileDefine.Logger.Warn("上传用户行为数据异常", ex);
                return false;
            }
        }
        static private FtpWebRequest GetRequest(string url, string userName, string password)
        {
            try
            {
                FtpWebRequest ftp = (FtpWebRequest)FtpWebRequest.Create(url);
                ftp.Credentials = new NetworkCredential(userName, password);
                // KeepAlive false closes the control connection after each request.
                ftp.KeepAlive = false;
                return ftp;
            }
            catch (Exception)
            {
                return null;
            }
        }
        static private bool FtpIsExistsFile(string dirName, string ftpHostIP, string userName, string password)
        {
            // NLST on the path succeeds only if the server can list it; any exception, whether
            // from a missing folder or from a network or login error, counts as not existing.
            bool exists = true;
            try
            {
                FtpWebRequest reqFTP = GetRequest("ftp://" + ftpHostIP + "/" + dirName, userName, password);
                reqFTP.Method = "NLST";
                using (var response = (FtpWebResponse)reqFTP.GetResponse())
                {
                    response.Close();
                }
            }
            catch (Exception)
            {
                exists = false;
            }
            return exists;
        }
        static private void MakeDir(string dirName, string ftpHostIP, string userName, string password)
        {
            // Errors are ignored, so a folder that already exists or cannot be made does not stop
            // the upload loop.
            try
            {
                FtpWebRequest reqFTP = GetRequest("ftp://" + ftpHostIP + "/" + dirName, userName, password);
                reqFTP.Method = "MKD";
                using (var response = (FtpWebResponse)reqFTP.GetResponse())
                {
                    response.Close();
                }
            }
            catch
            {
            }
        }
    }
}
