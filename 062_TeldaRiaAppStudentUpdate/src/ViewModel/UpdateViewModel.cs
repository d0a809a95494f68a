/*
 * Drives the Android student-update screen. It keeps a per-student list of installed versions
 * fetched from the classroom service. It reads update descriptors (android_update.xml plus a
 * package file) from a local upload folder or a download folder, and pushes start or stop update
 * instructions to the classroom. The IsRemote flag chooses which folder and descriptor every
 * count, check and push uses. A remote package is fetched by first reading the descriptor from a
 * student's update URL, which also records remoteUpdateUrl, then downloading the named file to a
 * temp folder before moving and validating it.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Windows.Input;
using TeldaRia.App.StudentUpdate.Services;
using TeldaRia.App.StudentUpdate.Model;
using TeldaRia.App.StudentUpdate.Command;
using Newtonsoft.Json;
using log4net;
using System.ComponentModel;
using TeldaRia.Core.Common;
using System.Net;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using IRemoteControl;
using System.Reflection;

namespace TeldaRia.App.StudentUpdate.ViewModel
{
    public class UpdateViewModel : INotifyPropertyChanged,IDisposable
    {
        /// <summary>
        /// 日志
        /// </summary>
        ILog _logger = LogManager.GetLogger("StudentUpdate_MainViewModel");
        /// <summary>
        /// 本地升级目录
        /// </summary>
        public readonly string UploadPath = Path.Combine(GlobalVariant.Root, "AndroidUpdate", "Upload");
        /// <summary>
        /// 下载升级路径
        /// </summary>
        public readonly string DownloadPath = Path.Combine(GlobalVariant.Root, "AndroidUpdate", "Download");
       
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Cached descriptors, one per source: the local upload folder, the remote student URL, and
        /// the download folder. Null means the next getter call reads the source again.
        /// </summary>
        UpdateXml uploadUpdateXml = null;
        UpdateXml remoteUpdateXml = null;
        UpdateXml downloadUpdateXml = null;
        String errorMessage;
        
        /// <summary>
        /// Base URL picked by ReadRemoteVersion. Download needs it, so RemoteUpdateXml must have
        /// been read before Download runs.
        /// </summary>
        String remoteUpdateUrl;
        Int32 downloadProgress;
        Boolean isDownloading;
        /// <summary>
        /// Set by CancelDownload and acted on only inside the progress handler, so a cancel takes
        /// effect at the next progress event.
        /// </summary>
        Boolean isCancelDownload;
        /// <summary>
        /// True while an update instruction is on; PushUpdate flips it and sends the new state.
        /// </summary>
        Boolean pushing;
        /// <summary>
        /// True selects the download folder and remote descriptor, false selects the upload folder
        /// and its descriptor.
        /// </summary>
        Boolean isRemote = true;
        ObservableCollection<StudentUpdateInfo> updateInfos;
        /// <summary>
        /// Shared service resolved from GlobalVariant. When it is null, no student-list refresh on
        /// Join or Leave takes place.
        /// </summary>
        IStudentUpdate studentUpdateMessage = GlobalVariant.GetValue<IStudentUpdate>("IStudentUpdate");
        /// <summary>
        /// Receives user-facing text together with a colour; errors use OrangeRed.
        /// </summary>
        public Action<string, Color> OnMessage;
        /// <summary>
        /// 属性已变更
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public UpdateViewModel()
        {
            if (studentUpdateMessage != null)
            {
                studentUpdateMessage.DataReceived += StudentUpdateMessage_DataReceived;
            }
        }

        private void StudentUpdateMessage_DataReceived(string obj)
        {
            // The student-update invoker (038) passes on the Join and Leave messages.
            if (obj.Contains("Join") || obj.Contains("Leave"))
            {
                // The match is a substring test anywhere in the text. Each match sends a new
                // request, and the setter raises notices for the list and both counts.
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
                // Fetched lazily on first read; later refreshes go through the setter.
                if (updateInfos == null)
                {
                    updateInfos = GetUpdateInfos();
                }
                return updateInfos;
            }
            set
            {
                updateInfos = value;
                // UpdateNum and TotalNum are computed from this list, so their bindings are told
                // to re-read as well.
                OnPropertyChanged("UpdateInfos");
                OnPropertyChanged("UpdateNum");
                OnPropertyChanged("TotalNum");
            }
        }

        /// <summary>
        /// 远程版本号
        /// </summary>
        public UpdateXml RemoteUpdateXml
        {
            get
            {
               
                // The first read contacts a student's update URL and sets remoteUpdateUrl as a
                // side effect.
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
        /// 上传版本更新信息
        /// </summary>
        public UpdateXml UploadUpdateXml
        {
            get
            {
                if (uploadUpdateXml == null)
                {
                    uploadUpdateXml = ReadUpdateXml(UploadPath);
                }
                return uploadUpdateXml;
            }
            set
            {
                uploadUpdateXml = value;
                OnPropertyChanged("UploadUpdateXml");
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

        public int UpdateNum
        {
            get
            {
                // Counts students at or above the version code of the selected source. Example:
                // VersionCode "12" with student versions 10, 12 and 13 gives 2. VersionCode is
                // text and is converted again on every read.
                return UpdateInfos.Count(u => u.version >= Convert.ToInt32(IsRemote ? RemoteUpdateXml.VersionCode : UploadUpdateXml.VersionCode));
            }
        }

        public int TotalNum
        {
            get
            {
                return UpdateInfos.Count;
            }
        }


        /// <summary>
        /// 推送升级指令
        /// </summary>
        public ICommand PushUpdate
        {
            get
            {
                // A new command object is built on every read of this property.
                return new CommandBase(s =>
                {

                    // The folder follows IsRemote. Creating it first lets GetFiles return an empty
                    // array instead of throwing.
                    var dir = IsRemote ? DownloadPath: UploadPath;
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    var filePaths = Directory.GetFiles(dir);
                    // Acts as a toggle: when a push is on, the same command turns it off and sends
                    // no file list.
                    if (Pushing)
                    {
                        Pushing = false;
                        filePaths = null;
                    }
                    else
                    {
                        if (filePaths.Length == 0)
                        {
                            ErrorMsg("升级目录没有文件,请上传或下载后再试");
                            return;
                        }
                        // CheckUpdateApk deletes the descriptor and package when they do not
                        // match, so a failed check also clears them from the folder.
                        if (!CheckUpdateApk(dir))
                        {
                            ErrorMsg("文件验证无效,升级文件不存在或与指定大小不符!");
                            return;
                        }

                        Pushing = true;
                    }

                    // Every file in the folder is sent, including android_update.xml, and on
                    // carries the state just chosen.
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
                    try
                    {
                        if (!Directory.Exists(DownloadPath))
                        {
                            Directory.CreateDirectory(DownloadPath);
                        }
                        var xmlFile = Path.Combine(DownloadPath, "android_update.xml");
                        // remoteUpdateUrl is assigned only by ReadRemoteVersion, so this request
                        // depends on RemoteUpdateXml having been read earlier.
                        string xmlContent = HttpClient.Get("android_update.xml", remoteUpdateUrl);
                        if (String.IsNullOrWhiteSpace(xmlContent))
                        {
                            ErrorMsg("获取版本信息失败!");
                            return;
                        }
                        var document = new XmlDocument();
                        // A null resolver stops the parser from loading external DTDs or entities
                        // referenced by the reply.
                        document.XmlResolver = null;
                        document.LoadXml(xmlContent);
                        // The descriptor is written to the download folder before the package
                        // arrives. The completion handler later validates the package against this
                        // saved copy.
                        document.Save(xmlFile);

                        // The package lands in a temp folder first and is moved into DownloadPath
                        // only once complete.
                        var dir = Path.Combine(GlobalVariant.TempDir, "AndroidUpdate");
                        if (!Directory.Exists(dir))
                        {
                            Directory.CreateDirectory(dir);
                        }

                        // The name comes from the cached remote descriptor. A name with a folder
                        // part, or "." or "..", is refused, so the file cannot be written outside
                        // the temp folder.
                        if (!IsPlainFileName(RemoteUpdateXml.Name))
                        {
                            ErrorMsg("文件验证无效,升级文件不存在或与指定大小不符!");
                            return;
                        }

                        IsDownloading = true;
                        using (WebClient webClient = new WebClient())
                        {
                            webClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;
                            webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
                            Uri uri = new Uri(Path.Combine(remoteUpdateUrl, RemoteUpdateXml.Name));
                            try
                            {
                                var fileName = Path.Combine(dir, RemoteUpdateXml.Name);
                                // The full temp path is passed as user state, so both event
                                // handlers know which file to move or delete.
                                webClient.DownloadFileAsync(uri, fileName, fileName);
                            }
                            catch (Exception ex)
                            {
                                _logger.Error(ex.Message);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorMsg("下载失败!");
                        _logger.Error(ex.Message);
                    }
                });
            }
        }

        /// <summary>
        /// 取取下载
        /// </summary>
        public ICommand CancelDownload
        {
            get
            {
                return new CommandBase(s =>
                {
                    // Only sets the flag; the progress handler does the actual cancelling.
                    isCancelDownload = true;
                });
            }
        }

        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (isCancelDownload)
            {
                WebClient webClient = sender as WebClient;
                webClient.CancelAsync();
                // UserState is the temp path given to DownloadFileAsync.
                string fileName = e.UserState as string;
                webClient.Dispose();
                try
                {
                    // The partial file is removed. Failures here are ignored, so the flags below
                    // are still reset.
                    File.Delete(fileName);
                }
                catch (Exception)
                {
                }
                IsDownloading = false;
                isCancelDownload = false;
            }
            // Runs even after a cancel, so the bar shows the last reported percentage.
            DownloadProgress = e.ProgressPercentage;
        }

        public Boolean IsRemote
        {
            get
            {
                return isRemote;
            }
            set
            {
                isRemote = value;
                // UpdateNum depends on which descriptor is chosen, so its binding is told to
                // re-read.
                OnPropertyChanged("UpdateNum");
            }
        }

        public Int32 DownloadProgress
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

        public UpdateXml DownloadUpdateXml
        {
            get
            {
                if (downloadUpdateXml == null)
                {
                    downloadUpdateXml = ReadUpdateXml(DownloadPath);
                }
                return downloadUpdateXml;
            }
            set
            {
                downloadUpdateXml = value;
                OnPropertyChanged("downloadUpdateXml");
            }
        }

        public Boolean IsDownloading
        {
            get
            {
                return isDownloading;
            }
            set
            {
                isDownloading = value;
                OnPropertyChanged("IsDownloading");
            }
        }

        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // A cancelled download ends without a message, while any other failure is reported.
            // Either way the busy flag clears.
            if (e.Cancelled || e.Error != null)
            {
                if (!e.Cancelled)
                {
                    ErrorMsg("下载失败!");
                }
                IsDownloading = false;
                return;
            }
            DownloadProgress = 100;
            string fileName = e.UserState as string;
            try
            {
                // Any file of the same name already in DownloadPath is deleted first, since
                // File.Move does not overwrite an existing target.
                var targetFile = Path.Combine(DownloadPath, Path.GetFileName(fileName));
                File.Delete(targetFile);
                File.Move(fileName, targetFile);
                // Checks the moved package against the descriptor saved by Download. On success
                // the cached download descriptor is replaced, so its bindings refresh.
                if (CheckUpdateApk(DownloadPath))
                {
                    DownloadUpdateXml = ReadUpdateXml(DownloadPath);
                }
                else
                {
                    ErrorMsg("文件验证无效,升级文件不存在或与指定大小不符!");
                }
            }
            catch (Exception ex)
            {
                ErrorMsg($"文件覆盖失败,请手动清理文件夹'{DownloadPath}'后重试!");
                _logger.Error(ex.Message);
                // The temp copy is removed so that a later attempt starts from an empty temp file.
                File.Delete(fileName);
            }
            finally
            {
                // Clears the busy state on the success path and on the failure path alike.
                IsDownloading = false;
            }
        }

        private void ErrorMsg(String message)
        {
            OnMessage?.Invoke(message, Colors.OrangeRed);
        }

        private void SuccessMsg(String message)
        {
            OnMessage?.Invoke(message,Colors.LimeGreen);
        }

        /// <summary>
        ///获取学生更新信息
        /// </summary>
        /// <returns></returns>
        ObservableCollection<StudentUpdateInfo> GetUpdateInfos()
        {
            // An empty or whitespace reply yields an empty list rather than an error. Any other
            // reply must be a JSON array of StudentUpdateInfo.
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
        public UpdateXml ReadUpdateXml(String updatePath)
        {
            var xmlFile = Path.Combine(updatePath, "android_update.xml");
            var model = new UpdateXml();
            // Without the descriptor file, the returned model keeps every property at its default
            // value.
            if (File.Exists(xmlFile))
            {
                var document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(xmlFile);
                XmlToModel(document, model);

            }
            return model;
        }
        /// <summary>
        /// Copies the six fixed child elements of the root into the model. Each must exist and Size
        /// must parse as an integer, otherwise an exception is thrown. The text of every Item
        /// element is appended to Notes with no separator, so items "A" and "B" give "AB".
        /// </summary>
        private void XmlToModel(XmlDocument xml, UpdateXml model)
        {
            var root = xml.DocumentElement;
            model.Name = root.SelectSingleNode("Name").InnerText;
            model.Size = Convert.ToInt32(root.SelectSingleNode("Size").InnerText);
            model.VersionCode = root.SelectSingleNode("VersionCode").InnerText;
            model.VersionName = root.SelectSingleNode("VersionName").InnerText;
            model.Isforce = root.SelectSingleNode("isforceUpdataVersion").InnerText;
            model.PackageName = root.SelectSingleNode("PackageName").InnerText;
            foreach (XmlNode xn in root.SelectNodes("Item"))
            {
                model.Notes += xn.InnerText;
            }
        }

        private UpdateXml ReadRemoteVersion()
        {
            var xml = new UpdateXml();
            // Without logged-in students there is no URL to ask. An empty model is returned and
            // remoteUpdateUrl stays unchanged.
            if (UpdateInfos == null || UpdateInfos.Count() == 0)
            {
                ErrorMsg("请登录至少一个学生端后再试");
                return xml;
            }
            // Duplicate URLs are dropped, and the first one serves both this request and later
            // downloads.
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
                // Any failure, including an empty reply that LoadXml rejects, leaves the model
                // empty and records this message.
                ErrorMessage = "获取版本信息失败!";
            }
            // ErrorMessage only carries the text from the catch block to OnMessage and is then
            // cleared.
            if (!String.IsNullOrWhiteSpace(ErrorMessage))
            {
                ErrorMsg(ErrorMessage);
                ErrorMessage = null;
            }
            return xml;
        }

        /// <summary>
        /// 检查升级apk
        /// </summary>
        /// <returns></returns>
        public Boolean CheckUpdateApk(String filePath)
        {
            // Passes only when the descriptor names a plain file that exists with exactly the
            // listed byte size. Example: Size 2048 with a 2000-byte file fails, and then both the
            // descriptor and the package are deleted.
            var xml = ReadUpdateXml(filePath);
            var apkName = Path.Combine(filePath, xml.Name);
            var isFileName = IsPlainFileName(xml.Name);
            if (isFileName && File.Exists(apkName) && new FileInfo(apkName).Length == xml.Size)
            {
                return true;
            }
            File.Delete(Path.Combine(filePath, "android_update.xml"));
            if (isFileName)
            {
                File.Delete(apkName);
            }
            // Which cache is cleared follows IsRemote. The matching getter re-reads its folder on
            // next access.
            if (IsRemote)
            {
                DownloadUpdateXml = null;
            }
            else
            {
                UploadUpdateXml = null;
            }
            return false;
        }

        private static bool IsPlainFileName(string name)
        {
            // Example: "app.apk" passes, while "sub/app.apk" fails because GetFileName returns
            // "app.apk". An empty name, ".", and ".." also fail.
            return !String.IsNullOrEmpty(name) && name == Path.GetFileName(name) && name != "." && name != "..";
        }

        public void Dispose()
        {
            // Only this view model's handler: the invoker is shared with the main window.
            if (studentUpdateMessage != null)
                studentUpdateMessage.DataReceived -= StudentUpdateMessage_DataReceived;

        }
        private void RemoveAllEvent(object source)
        {
            var type = source.GetType();
            foreach (EventInfo eventInfo in type.GetEvents())
            {
                FieldInfo fieldInfo = type.GetField(eventInfo.Name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (fieldInfo != null)
                {
                    object value = fieldInfo.GetValue(source);
                    if (value != null && value is Delegate)
                    {
                        Delegate[] delegates = ((Delegate)value).GetInvocationList();
                        if (delegates != null)
                        {
                            foreach (Delegate eventHandler in delegates)
                            {
                                eventInfo.RemoveEventHandler(source, eventHandler);
                            }
                        }
                    }
                }
            }
        }
    }
}
