/*
 * Loads the app list, installs or updates apps by download and unzip, and starts them. Stored
 * records from AppCenterDao are checked against the server through AppService, and local apps for
 * the current user are added to the result. The Setup command acts on an entry's button status: it
 * downloads into TempDir, launches, or cancels. All entries that share a download URL move through
 * the download together. When the download completes, the archive is extracted into MenusDir on a
 * background task and the database records are written. Exe processes are tracked in OpenedModules
 * by AppName, so a second launch brings the running window to the front.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using AppPermission;
using log4net;
using TeldaRia.App.AppCenter.Command;
using TeldaRia.App.AppCenter.Services;
using TeldaRia.Core.DataAccess;

#endregion

namespace TeldaRia.App.AppCenter.ViewModel
{
  public class MainViewModel : INotifyPropertyChanged
  {
    readonly ILog _logger = LogManager.GetLogger("AppCenter_MainViewModel");
    /// <summary>
    /// The user is read once here for StartExe's parameter string; the other methods call GetUser()
    /// each time.
    /// </summary>
    public readonly Core.Interface.Model.User.app_user user = Core.Common.GlobalVariant.GetUser();
    private AppService service;
    private ObservableCollection<AppViewModel> appModels;
    public MainViewModel()
    {
        OpenedModules = new ConcurrentDictionary<string, Process>();
        service = new AppService();
        GetAppViewModels();
    }
    public ConcurrentDictionary<string, Process> OpenedModules { get; set; }
    public ObservableCollection<AppViewModel> AppModels
    {
      // When the field is null, each read returns a new empty collection that is not stored.
      get => appModels ?? new ObservableCollection<AppViewModel>();
      set
      {
          appModels = value;
          OnPropertyChanged("AppViewModel");
      }

    }
    public event PropertyChangedEventHandler PropertyChanged;

    public void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    public ICommand Setup
    {
      get
      {
        // A new command is built on each read; its parameter is turned into a string and matched
        // against AppId.
        return new CommandBase(new Action<object>((s) =>
        {
            var appModel = GetAppViewModel(s.ToString());
            // Installed, NoInstalled and UnInstall all start a download, Normal launches, and
            // Downloading cancels. Any other status, such as InStallInProgress, does nothing.
            switch (appModel.ButtonStatus)
            {
              case AppStatus.Installed:
              case AppStatus.NoInstalled:
              case AppStatus.UnInstall:
                SetupApp(appModel);
              break;
              case AppStatus.Normal:
                StartApp.Execute(appModel.Model);
              break;
              case AppStatus.Downloading:
              appModel.OnCancel?.Invoke();
              break;
          }
        }));
      }
    }
    public ICommand StartApp
    {
      get
      {
        return new CommandBase((model) =>
        {
            try
            {
                var app = model as AppModel;
                // The model's AppAction is checked here, not the entry's ButtonStatus.
                if (app == null || app.AppAction == AppStatus.NoInstalled) return;
                if(app.AppAction == AppStatus.UnInstall)
                {
                    ShowMessage?.Invoke("为保证更好的使用体验\r\n请更新后使用.");
                    return;
                }
                // Any type name other than "exe" opens the app as a web page.
                if(app.AppTypeName == "exe")
                {
                  StartExe(app);
                }
                else
                {
                  StartUrl(app);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message);
            }
        });
      }
    }

    public event Action<string> ShowMessage;
    public event Action CloseWindow;

    
    internal void AddLocalApp(string fileName,string imgFile)
    {
      // Each local-category AppId, from memory and from storage, is parsed and raised by one, and
      // a non-numeric id counts as 90; the new id is the largest value. For example, ids "90" and
      // "91" give 92, and with no local apps the id is 90.
      var index = appModels.Select(a => a.Model).Concat(GetAppModels()).Where(app => app.AppCategory == "本地应用").Select(app => int.TryParse(app.AppId, out var id) ? id + 1 : 90).DefaultIfEmpty(90).Max();
      var exeName = Path.GetFileNameWithoutExtension(fileName);
      // The icon name joins the user id, exe name and index, so it differs for each user, exe and
      // id.
      var iconPath = Path.Combine(Core.Common.GlobalVariant.AppLogoPath, $"app_log_AK{Core.Common.GlobalVariant.GetUser().id}{exeName}{index}.png");
      // The extracted icon is copied over any existing file, then deleted, so MainWindow extracts
      // it again for the next add.
      File.Copy(imgFile, iconPath,true);
      File.Delete(imgFile);
      var app = new AppModel
      {
          AppId = index.ToString() ?? "",
          AppVersion = "1.0.0",
          ThumbnailUrl = iconPath,
          AppText = fileName,
          AppTypeName = "exe",
          AppName = exeName,
          AppCategory = "本地应用",
          AppAction = AppStatus.Normal,
          UserId = Core.Common.GlobalVariant.GetUser().id
      };
      var dao = new AppCenterDao();
      dao.Insert(app);
      AppModels.Add(new AppViewModel { ButtonStatus = AppStatus.Normal, DownloadPercentage = 0, Model = app, OnCancel = null });
    }
    private void StartUrl(AppModel app)
    {
      // AppText names a folder under MenusDir whose index.txt holds the base URL.
      var idx = Path.Combine(Core.Common.GlobalVariant.MenusDir, app.AppText) + "\\index.txt";
      if (File.Exists(idx))
      {
        string path = File.ReadAllText(idx);
        char mark = '?';
        if(!string.IsNullOrWhiteSpace(path) && path.Contains("?"))
        {
          mark = '&';
        }
        var id = Core.Common.CryptographyHelper.DESEncrypt(Core.Common.GlobalVariant.GetUser().id, "YOUR_KEY");
        // The time is in milliseconds since the Unix epoch.
        var time = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        var estr = Core.Common.CryptographyHelper.MD5(id + "YOUR_SALT" + time.ToString());
        TeldaRia.Core.WebBrowser.FrmWebPage page = new Core.WebBrowser.FrmWebPage(string.Format("{4}{0}decUid={1}&time={2}&estr={3}", mark, id, time, estr, path));
        page.Text = app.AppName;
        page.Show();
      }
    }
    private void StartExe(AppModel app)
    {
      Process process;
      var runPath = $@"{Core.Common.GlobalVariant.MenusDir}\{app.AppText}";
      // Local-category apps start from the full path in AppText and skip MenusDir, the parameters
      // and process tracking.
      if (app.AppCategory == "本地应用")
      {
        StartLocalApp(app);
        return;
      };
      if (File.Exists(runPath))
      {
        var mark = '?';
        if(!string.IsNullOrWhiteSpace(app.AppParams)&&app.AppParams.IndexOf('?') > -1)
        {
          mark = '&';
        }
        // The user identity parameters follow the app's own AppParams, joined with '?' or '&' as
        // in StartUrl.
        var dparam = $"uid={user.id}&id={user.id}&account={user.account}&orgid={user.org_id}&orgaccount={user.org_account}";
        var app_params = $"{app.AppParams?.Trim()}{mark}{dparam}";
        var info = new ProcessStartInfo(runPath);

        info.WindowStyle = ProcessWindowStyle.Maximized;
        info.Arguments = app_params;
        info.CreateNoWindow = true;
        info.UseShellExecute = true;
        // When the OS major version is above 6, the runas verb asks Windows to run the process
        // elevated.
        if(Environment.OSVersion.Version.Major > 6)
        {
          info.Verb = "runas";
        }
        Process p = null;
        // If a process started under this AppName is still running, a message goes to its main
        // window and the window is brought to the front; no second copy starts.
        if (OpenedModules.TryGetValue(app.AppName, out p) && !p.HasExited)
        {
            Core.Common.WindowsSdk.WinApi.SendMessageSafe(OpenedModules[app.AppName].MainWindowHandle, 0x112, 0xF030, 0);
            Core.Common.WindowsSdk.WinApi.SetForegroundWindowSafe(OpenedModules[app.AppName].MainWindowHandle);
            return;
        }
        process = Process.Start(info);
        process.EnableRaisingEvents = true;
        // EnableRaisingEvents lets this handler run on exit; it drops the entry from OpenedModules
        // and from the global running list, so the next launch starts fresh.
        process.Exited += (s, e) =>
        {
            try
            {
                OpenedModules?.TryRemove(app.AppName, out process);
                Core.Common.GlobalVariant.RemoveRunningProcess(app.AppName);
            }
            catch (Exception ex)
            {
            }
        };
        // If the started process has already exited, a running process with the same exe name
        // whose path lies under MenusDir is tracked instead; the last match wins.
        if(process?.HasExited ?? false)
        {
          foreach(var _p in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(runPath)))
          {
            if(_p.MainModule.FileName.Contains(Core.Common.GlobalVariant.MenusDir))
            {
              process = _p;
            }
          }
        }
        // TryAdd leaves an existing entry for this AppName in place.
        OpenedModules.TryAdd(app.AppName, process);
        Core.Common.GlobalVariant.SetRunningProcess(app.AppName, process.Id);
      }
      else
      {
          // The exe is missing: the entry and its model are marked NoInstalled and the database
          // record is deleted, so Setup will install the app again.
          var appModel = GetAppViewModel(app.AppId);
          ShowMessage?.Invoke("程序文件损坏,请重新安装!");

          appModel.ButtonStatus = AppStatus.NoInstalled;
          app.AppAction = AppStatus.NoInstalled;
          new AppCenterDao().Delete(app.AppId);
      }
    }
    private void StartLocalApp(AppModel app)
    {
        try
        {
            if (File.Exists(app.AppText))
            {
                ProcessStartInfo info = new ProcessStartInfo(app.AppText);
                info.UseShellExecute = true;
                if (Environment.OSVersion.Version.Major > 6)
                {
                    info.Verb = "runas";
                }
                Process.Start(info);
            }
            else
            {
                var appModel = GetAppViewModel(app.AppId);
                ShowMessage?.Invoke("程序文件不存在,请重新添加!");
                // Removes the entry from the displayed list only.
                appModels.Remove(appModel);
            }
        }
        catch (Exception ex)
        {
            ShowMessage?.Invoke("打开失败!");
            _logger.ErrorFormat("打开失败:{0}",ex);
        }
    }
    public void GetAppViewModels()
    {
        try
        {
          // Non-local apps go to the server as id and version pairs, and the server's data (or an
          // empty list) is the base list. int.Parse throws on a non-numeric id; the catch then
          // leaves appModels null, and the window reports no data.
          var models = GetAppModels();
          var models_1 = service.GetDataResult(models.Where(app => app.AppCategory != "本地应用").Select(app => new AppVersion
          {
              appId = int.Parse(app.AppId),
              version = app.AppVersion
          }).ToArray()).data ?? new List<AppModel>();
          models_1.AddRange(models.Where(app => app.AppCategory == "本地应用"&&app.UserId==Core.Common.GlobalVariant.GetUser().id));
          appModels = new ObservableCollection<AppViewModel>(models_1.Select(d => new AppViewModel { Model = d,DownloadPercentage=0 }));
        }
        catch (Exception ex)
        {
            _logger.ErrorFormat("GetAppViewModels:{0}", ex);
        }
    }
    private AppViewModel GetAppViewModel(string appid)
    {
      // Returns the first entry whose AppId matches, or null.
      return appModels.FirstOrDefault(a => a.Model.AppId == appid);
    }
    private List<AppModel> GetAppModels()
    {
      return new AppCenterDao().GetAppModels();
    } 

    private void SetupApp(AppViewModel app)
    {
      // The list is built once, so the same instance is the download's user state and the set the
      // OnCancel closures act on.
      var sameApps = GetSameApps(app).ToList();
      sameApps.ForEach(sa => sa.ButtonStatus = AppStatus.Downloading);
      if (!Directory.Exists(Core.Common.GlobalVariant.TempDir))
      {
        Directory.CreateDirectory(Core.Common.GlobalVariant.TempDir);
      }
      using (var webClient = new WebClient())
      {
        webClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;
        webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged; ;
        Uri uri = new Uri(app.Model.AppdownUrl);
        try
        {
          // The completion handler rebuilds this path from TempDir and the URL's file name.
          var localFileName = Path.Combine(Core.Common.GlobalVariant.TempDir, Path.GetFileName(app.Model.AppdownUrl));
          webClient.DownloadFileAsync(uri, localFileName, sameApps);
          sameApps.ForEach(sapp =>
          {
            // Cancelling puts each entry's status back to its model's AppAction, stops the
            // download, clears progress and deletes the partial file.
            sapp.OnCancel = () =>
            {
              sameApps.ForEach(sa => sa.ButtonStatus = sa.Model.AppAction);
              webClient.CancelAsync();
              sameApps.ForEach(sa => sa.DownloadPercentage = 0);
              Core.Common.FileHelper.DeleteFile(localFileName);
            };
          });
        }
        catch (Exception ex)
        {
          _logger.Error(ex.Message);
        }
      }
    }
    private IEnumerable<AppViewModel> GetSameApps(AppViewModel app)
    {
      return AppModels.Where(a => a.Model.AppdownUrl == app.Model.AppdownUrl);
    }
    private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
    {
      var sameApps = e.UserState as List<AppViewModel>;
      // Progress is applied only while the first entry is still Downloading, so late events after
      // a cancel don't undo the reset.
      if (sameApps[0].ButtonStatus == AppStatus.Downloading)
      {
        sameApps.ForEach(sa => sa.DownloadPercentage = e.ProgressPercentage);
      }
    }
    private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
    {
      try
      {
        // A cancelled download returns here; OnCancel has already reset the entries.
        if (e.Cancelled) return;
        var apps = e.UserState as List<AppViewModel>;
        // Success is judged by the stored percentage: anything short of 100 counts as a failed
        // download.
        if(apps[0].DownloadPercentage!=100)
        {
            ShowMessage?.Invoke("下载失败!");
            apps.ForEach(sa => { sa.DownloadPercentage = 0; sa.ButtonStatus = sa.Model.AppAction; });
            return;
        }
        Action AfterUnzip = null;
        apps.ForEach(sa => sa.ButtonStatus = AppStatus.InStallInProgress);
        var model = apps[0].Model;
        // For an update with Ext1 set, each comma-separated folder under Root, such as
        // "data,config", is moved to the system temp folder before the clear and moved back after
        // extraction.
        if (model.AppAction != AppStatus.NoInstalled && !string.IsNullOrWhiteSpace(model.Ext1))
        {
          var userBackUpDirs = model.Ext1.Split(',');
          if (userBackUpDirs != null && userBackUpDirs.Length > 0)
          {
            foreach (var dir in userBackUpDirs)
            {

              Core.Common.FileHelper.MovePath_copy_delete(Path.Combine(Core.Common.GlobalVariant.Root, dir), Path.Combine(Path.GetTempPath(), dir));
            }
            AfterUnzip = () =>
            {
              foreach (var dir in userBackUpDirs)
              {

                Core.Common.FileHelper.MovePath_copy_delete(Path.Combine(Path.GetTempPath(), dir), Path.Combine(Core.Common.GlobalVariant.Root, dir));
              }
            };
          }
        }
         
        // Clears the folder named by the first segment of AppText; for example "foo/bar.exe"
        // clears MenusDir\foo.
        Core.Common.FileHelper.ClearPath(Path.Combine(Core.Common.GlobalVariant.MenusDir, model.AppText.Split('/')[0]));
        // Extraction and its callback run on a thread-pool task, so these status changes raise
        // PropertyChanged off the UI thread.
        Task t = Task.Factory.StartNew(() =>
        {
          try
          {
          Unzip(Path.Combine(Core.Common.GlobalVariant.TempDir, Path.GetFileName(model.AppdownUrl)), Core.Common.GlobalVariant.MenusDir, () =>
          {
            AppCenterDao dao = new AppCenterDao();
            // Existing apps get their records updated; first-time installs are inserted.
            if (model.AppAction != AppStatus.NoInstalled)
            {
              AfterUnzip?.Invoke();
              apps.ForEach(sa => { dao.Update(sa.Model); });
            }
            else
            {
              apps.ForEach(sa => { dao.Insert(sa.Model); });
            }
            apps.ForEach(sa =>
            {
              sa.ButtonStatus = AppStatus.Normal;
              sa.Model.AppAction = AppStatus.Normal;
            });
            Core.Common.FileHelper.DeleteFile(Path.Combine(Core.Common.GlobalVariant.TempDir, Path.GetFileName(model.AppdownUrl)));
          });
          }
          catch (Exception ex)
          {
            _logger.ErrorFormat("安装出错:{0}", ex);
            // If extraction fails, progress is reset and each entry's button goes back to its
            // model's AppAction.
            apps.ForEach(sa => { sa.DownloadPercentage = 0; sa.ButtonStatus = sa.Model.AppAction; });
          }
        });

      }
      catch (Exception ex)
      {
        _logger.ErrorFormat("下载完成后处理出错:{0}", ex);
      }
    }


    /// <summary>
    /// Extracts every entry into targetDir, overwriting existing files, with names read in the
    /// system default encoding. The callback runs only when the file exists and extraction
    /// succeeds. Errors are logged and rethrown to the caller's catch.
    /// </summary>
    private void Unzip(string sourceFile, string targetDir, Action callback)
    {
      if (sourceFile == null) return;
      try
      {
        if (File.Exists(sourceFile))
        {
          using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(sourceFile, Encoding.Default))
          {
            foreach (var entry in zip)
            {
              entry.Extract(targetDir, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
            }
          }
          if (callback != null)
            callback();
        }
      }
      catch (Exception ex)
      {
        _logger.ErrorFormat("文件解压出错:{0}", ex.Message);
        throw ex;
      }
    }
  }
}
