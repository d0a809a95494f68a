/*
 * Uploads a recording over FTP to the host, port and folder in App.StartParameter.netDevice, then
 * sets ShareUrl to the file's address under that device's httpURL and tells the remote-control
 * client that sharing is on. OnMessage carries the success or failure text. Any exception is
 * logged and leaves ShareUrl unchanged.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;

namespace TeldaRia.App.ScreenRecord.ViewModel
{
    /// <summary>
    /// Uploads the saved recording by FTP to the storage device the platform handed over
    /// (netDevice) and shows its web address as the share QR code.
    /// </summary>
    public class UploadViewModel : INotifyPropertyChanged
    {
        private string _shareUrl;

        public event Action<string> OnMessage;

        public event PropertyChangedEventHandler PropertyChanged;

        public string ShareUrl
        {
            get { return _shareUrl; }
            set { _shareUrl = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShareUrl))); }
        }

        public void Upload(string file)
        {
            try
            {
                var device = App.StartParameter.netDevice;
                // The relative folder loses its slashes before the join, so "/rec/" and "a.mp4"
                // give "rec/a.mp4". A null or empty folder gives "a.mp4" once TrimStart removes
                // the leading slash.
                var remote = ((device.ftpRelativeURL ?? "").Trim('/') + "/" + Path.GetFileName(file)).TrimStart('/');
                using (var client = new WebClient { Credentials = new NetworkCredential(device.ftpUser, device.ftpPWD) })
                {
                    client.UploadFile($"ftp://{device.ftpHost}:{(device.ftpPort > 0 ? device.ftpPort : 21)}/{remote}", WebRequestMethods.Ftp.UploadFile, file);
                }
                ShareUrl = (device.httpURL ?? "").TrimEnd('/') + "/" + Uri.EscapeUriString(remote);
                RecordScreenClientLoader.Instance.RecordScreenClient?.SetShareState2Node(true);
                OnMessage?.Invoke("上传成功!");
            }
            catch (Exception e)
            {
                App.Log.Error("上传录屏文件时异常.", e);
                OnMessage?.Invoke("上传失败!");
            }
        }
    }
}
