/*
 * Tracks which connected students have which app version, and drives downloading and pushing an
 * update package. The student list comes as a JSON array from "/updateInfo". The remote version
 * descriptor is read from the first student's update URL, and the local one from
 * android_update.xml under UpdatePath. UpdateInfos, RemoteUpdateXml and LocalUpdateXml each load
 * once on first read and are cached. Reading RemoteUpdateXml can itself trigger the student fetch.
 * PushUpdate toggles an update push by posting the package file paths, and Download fetches the
 * package from the remote URL while reporting progress.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Input;
using System.Xml;
using Newtonsoft.Json;
using log4net;
using TeldaRia.Core.Common;
using TeldaRia.App.StudentUpdate.Model;
using TeldaRia.App.StudentUpdate.Services;
using TeldaRia.App.StudentUpdate.Command;
using IRemoteControl;

namespace TeldaRia.App.StudentUpdate.ViewModel
{
    public class MainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// 日志
        /// </summary>
        ILog _logger = LogManager.GetLogger("StudentUpdate_MainViewModel");
        /// <summary>
        /// 本地升级目录
        /// </summary>
        public readonly string UpdatePath = Path.Combine(GlobalVariant.Root, "AndroidUpdate");
        /// <summary>
        /// Whether a push is currently on. PushUpdate flips it and posts it to the server as the
        /// "on" flag.
        /// </summary>
        Boolean pushing;
        public event PropertyChangedEventHandler PropertyChanged;
        ObservableCollection<StudentUpdateInfo> updateInfos;
        MainService mainService;
        UpdateXml localUpdateXml = null;
        UpdateXml remoteUpdateXml = null;
        String errorMessage;
        /// <summary>
        /// Base URL taken from the first distinct student updateUrl in ReadRemoteVersion. Download
        /// joins it with "/" and the package name.
        /// </summary>
        String remoteUpdateUrl;
        /// <summary>
        /// Shows as complete until a download reports progress, and is reset to "100%" when a
        /// download ends.
        /// </summary>
        String downloadProgress = "100%";

        /// <summary>
        /// Optional callback for user-facing messages; every call site null-checks it.
        /// </summary>
        public Action<String> OnMessage;
        /// <summary>
        /// 属性已变更
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public MainViewModel()
        {
            mainService = new MainService();
            // The join notification is subscribed only when an IStudentUpdate is registered.
            // Otherwise the list loads only through the lazy getter.
            IStudentUpdate studentUpdateMessage = GlobalVariant.GetValue<IStudentUpdate>("IStudentUpdate");
            if (studentUpdateMessage != null)
            {
                studentUpdateMessage.DataReceived += StudentUpdateMessage_DataReceived;
            }
        }

        private void StudentUpdateMessage_DataReceived(string obj)
        {
            // Any message containing "Join" refetches the whole list, which raises notifications
            // for both UpdateInfos and UpdateNum.
            if (obj.Contains("Join"))
            {
                UpdateInfos = GetUpdateInfos();
            }
        }

        /// <summary>
        ///学生安装情况
        /// </summary>
        public ObservableCollection<StudentUpdateInfo> UpdateInfos
        {
            get
            {
                if (updateInfos == null)
                {
                    updateInfos = GetUpdateInfos();
                }
                return updateInfos;
            }
            set
            {
                updateInfos = value;
                OnPropertyChanged("UpdateInfos");
                // UpdateNum is computed from this list, so it is re-announced too.
                OnPropertyChanged("UpdateNum");
            }
        }

        /// <summary>
        /// 远程版本号
        /// </summary>
        public UpdateXml RemoteUpdateXml
        {
            get
            {
                // ReadRemoteVersion returns a non-null model even on failure, so an empty result
                // is cached and not retried until the setter replaces it.
                if (remoteUpdateXml == null)
                {
                    remoteUpdateXml = ReadRemoteVersion();
                }

                return remoteUpdateXml;
            }
            set
            {
                remoteUpdateXml = value;
                OnPropertyChanged("RemoteUpdateXml");
            }
        }

        /// <summary>
        /// 版本更新信息
        /// </summary>
        public UpdateXml LocalUpdateXml
        {
            get
            {
                // A missing XML file yields an empty model, which is cached the same way.
                if (localUpdateXml == null)
                {
                    localUpdateXml = ReadLocalVersion();
                }

                return localUpdateXml;
            }
            set
            {
                localUpdateXml = value;
                OnPropertyChanged("LocalUpdateXml");
            }
        }

        public Boolean Pushing
        {
            get
            {
                return pushing;
            }
            set
            {
                pushing = value;
                OnPropertyChanged("Pushing");
            }
        }

        public String ErrorMessage
        {
            get
            {
                return errorMessage;
            }
            set
            {
                errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }
        public string UpdateNum
        {
            get
            {
                // Counts students whose version equals the remote VersionCode out of all students.
                // With 5 students, 2 of them on version 12, and VersionCode "12", this gives
                // "2/5".
                return $"{ updateInfos.Count(u => u.version == Convert.ToInt32(RemoteUpdateXml.VersionCode))}/{updateInfos.Count}";
            }
        }

        /// <summary>
        /// 推送升级指令
        /// </summary>
        public ICommand PushUpdate
        {
            get
            {
                return new CommandBase(s =>
                {
                    var filePaths = Directory.GetFiles(UpdatePath);
                    // Acts as a toggle. Stopping posts on=false with null urls. Starting needs at
                    // least one file and posts every file path in UpdatePath.
                    if (Pushing)
                    {
                        Pushing = false;
                        filePaths = null;
                    }
                    else
                    {
                        if (filePaths.Length == 0)
                        {
                            OnMessage?.Invoke("升级目录没有文件,请上传或下载后再试");
                            return;
                        }
                        Pushing = true;
                    }

                    // Reads the field after Pushing was assigned, so the new state is sent.
                    HttpClient.Post("/classroomControl", new StartUpdate { on = pushing, urls = filePaths }, Encoding.UTF8);
                });
            }
        }

        /// <summary>
        /// 下载新版本
        /// </summary>
        public ICommand Download
        {
            get
            {
                return new CommandBase(s =>
                {
                    var dir = Path.Combine(GlobalVariant.TempDir, "AndroidUpdate");
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    // Reading RemoteUpdateXml here may trigger the remote load, which sets
                    // remoteUpdateUrl before the Uri below is built. The name check keeps the
                    // server-supplied file name from carrying directory parts, so the combined
                    // path stays inside dir.
                    if (!IsPlainFileName(RemoteUpdateXml.Name))
                    {
                        OnMessage?.Invoke("获取版本信息失败!");
                        return;
                    }
                    using (WebClient webClient = new WebClient())
                    {
                        webClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;
                        webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
                        Uri uri = new Uri(remoteUpdateUrl + "/" + RemoteUpdateXml.Name);
                        try
                        {
                            var fileName = Path.Combine(dir, RemoteUpdateXml.Name);
                            // DownloadFileAsync returns at once; progress and completion arrive
                            // through the two handlers. The catch covers only errors raised while
                            // starting the download.
                            webClient.DownloadFileAsync(uri, fileName);
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex.Message);
                        }
                    }
                });
            }
        }
        public String DownloadProgress
        {
            get
            {
                return downloadProgress;
            }
            set
            {
                downloadProgress = value;
                OnPropertyChanged("DownloadProgress");
            }
        }
        #region 下载完成
        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            DownloadProgress = e.ProgressPercentage + "%";
        }

        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // AsyncCompletedEventArgs also covers failed or cancelled downloads, and this handler
            // runs the same way for them. It always shows 100% and rereads the descriptor from
            // UpdatePath.
            DownloadProgress = "100%";
            LocalUpdateXml = ReadLocalVersion();
        }
        #endregion

        #region 业务
        /// <summary>
        ///获取学生更新信息
        /// </summary>
        /// <returns></returns>
        ObservableCollection<StudentUpdateInfo> GetUpdateInfos()
        {
            // An empty or whitespace response gives an empty list instead of a deserialization
            // attempt.
            String jsonResult = HttpClient.Get("/updateInfo");
            if (String.IsNullOrWhiteSpace(jsonResult))
            {
                return new ObservableCollection<StudentUpdateInfo>();
            }
            return new ObservableCollection<StudentUpdateInfo>(JsonConvert.DeserializeObject<StudentUpdateInfo[]>(jsonResult));
        }

        /// <summary>
        /// 读取更新包
        /// </summary>
        /// <returns></returns>
        public UpdateXml ReadLocalVersion()
        {
            var xmlFile = Path.Combine(UpdatePath, "android_update.xml");
            var model = new UpdateXml();
            if (File.Exists(xmlFile))
            {
                var document = new XmlDocument();
                // With no resolver, external entities and DTD references in the file are not
                // fetched.
                document.XmlResolver = null;
                document.Load(xmlFile);
                XmlToModel(document, model);

            }
            return model;
        }
        private static bool IsPlainFileName(string name)
        {
            // "app.apk" passes. "sub/app.apk" fails because GetFileName returns "app.apk". Empty,
            // "." and ".." are rejected outright.
            return !String.IsNullOrEmpty(name) && name == Path.GetFileName(name) && name != "." && name != "..";
        }

        private void XmlToModel(XmlDocument xml, UpdateXml model)
        {
            var root = xml.DocumentElement;
            // Each field is a direct child element of the root. Size must parse as an integer.
            model.Name = root.SelectSingleNode("Name").InnerText;
            model.Size = Convert.ToInt32(root.SelectSingleNode("Size").InnerText);
            model.VersionCode = root.SelectSingleNode("VersionCode").InnerText;
            model.VersionName = root.SelectSingleNode("VersionName").InnerText;
            model.Isforce = root.SelectSingleNode("isforceUpdataVersion").InnerText;
            model.PackageName = root.SelectSingleNode("PackageName").InnerText;
            // Every Item child's text is appended to Notes with no separator.
            foreach (XmlNode xn in root.SelectNodes("Item"))
            {
                model.Notes += xn.InnerText;
            }
        }

        private UpdateXml ReadRemoteVersion()
        {
            var xml = new UpdateXml();
            // With no students there is no URL to query, so the user is told and an empty model is
            // returned. ErrorMessage is cleared again right after reporting.
            if (UpdateInfos == null || UpdateInfos.Count() == 0)
            {
                ErrorMessage = "请登录至少一个学生端后再试";
                OnMessage?.Invoke(ErrorMessage);
                ErrorMessage = null;
                return xml;
            }
            // Duplicate URLs are collapsed, but only the first one is used.
            var classIps = UpdateInfos.Select(info => info.updateUrl).Distinct().ToList();
            var count = classIps.Count();
            remoteUpdateUrl = classIps[0];
            try
            {
                string xmlContent = HttpClient.Get("android_update.xml", remoteUpdateUrl);
                var document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(xmlContent);

                XmlToModel(document, xml);
            }
            catch (Exception)
            {
                // If the fetch or parse throws partway, xml keeps whatever fields XmlToModel had
                // already filled.
                ErrorMessage = "获取版本信息失败!";
            }
            // The message is reported once and then reset, so ErrorMessage does not stay set.
            if (!String.IsNullOrWhiteSpace(ErrorMessage))
            {
                OnMessage?.Invoke(ErrorMessage);
                ErrorMessage = null;
            }
            return xml;
        }
        #endregion
    }
}
