/*
 * Checks a server for a newer package and, if the user agrees or the update is forced, closes the
 * running application and downloads the package. It then unpacks it and leaves the path of the
 * unpacked update.exe in GlobalVariant. The version, product type and branch type come from
 * ConfigService. GetUpdateInfo drives the flow: ShowMessage asks the user, CloseProductProcess
 * kills the app, and Update sets the download paths before showing _downdlg modally. Showing the
 * dialog starts Download on a pool thread, and that thread calls downloadComplete, which unpacks
 * the zip, sets _unpacked and closes the dialog so Update can return. Download(url, desc) is a
 * second entry point built on WebClient that ends in the same downloadComplete.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using CheckUpdate.Core;
using CheckUpdate.ICore;
using CheckUpdate.Model;
using Ionic.Zip;
using log4net;
using Teacher.DorlaTo.Updater;
using Teacher.DorlaTo.Updater.Service;
using DorlaTo.Updater.Controls;
using TeldaRia.Updater.Common.Extension;
using TeldaRia.Updater.Controls;
using Action = System.Action;

namespace CheckUpdate.Service
{
    public class UpdateService
    {
        #region 字段
        /// <summary>
        /// Created on first read of Instance and reused afterwards.
        /// </summary>
        private static UpdateService _instance=null;
        private ILog _logger=LogManager.GetLogger("UpdateService");
        private INetwork _network=new Network();
        /// <summary>
        /// One dialog serves both download paths; each ShowDialog on it blocks its caller until
        /// downloadComplete closes it.
        /// </summary>
        private DownloadDlg _downdlg=new DownloadDlg();

        /// <summary>
        /// A new source is made for each Update call and cancelled in its finally block. StartNew
        /// only uses the token to skip a task that has not yet started.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        /// <summary>
        /// Volatile because downloadComplete sets it on the download thread, while Update reads it
        /// on the calling thread after the dialog closes.
        /// </summary>
        private volatile bool _unpacked;
        #endregion

        private UpdateService()
        {
            
        }

        public static UpdateService Instance
        {
            get
            {
                if (_instance==null)
                    _instance=new UpdateService();

                return _instance;
            }
        }

        /// <summary>
        /// Returns true only when a package was downloaded and unpacked by Update. A server code
        /// other than 1 shows resultMsg, or a fixed connection message when that is empty, and
        /// returns false. When no update is offered, the "no update" dialog is shown only if
        /// showNoneDlg is set.
        /// </summary>
        public bool GetUpdateInfo(string appName,bool showNoneDlg=false)
        {
            bool result = false;
            
            string version = string.Empty;
            string branchType = string.Empty;//项目类型
            string productType = string.Empty;//产品类型
            
            
            version = Teacher.DorlaTo.Updater.Service.ConfigService.Instance.Version;
            productType = Teacher.DorlaTo.Updater.Service.ConfigService.Instance.ProductType;
            branchType = Teacher.DorlaTo.Updater.Service.ConfigService.Instance.ProjectType;
            
            

            // A null reply from the network is swapped for an empty result so that its fields can
            // be read. Unless its code is 1, it falls to the error branch below.
            CheckUpdateResult info = _network.GetUpdateInfo(version, productType, branchType) ?? new CheckUpdateResult();//无法连接时为null
            if (info._APP_RESULT_OPT_CODE==1)//服务器返回为正常
            {
                if (info.result.isUpdate)
                {
                    UpdateSelect select = ShowMessage(info);//弹出提示信息
                    
                    // select.result is the same info object that ShowMessage copied back, so this
                    // checks the server's isUpdate flag again.
                    if (select.result.result.isUpdate)
                    {
                        if (select.result.result.isCoerce)//如果是强制升级
                        {
                            // For a forced update the process is killed before the answer is
                            // checked, so the app is closed even when the dialog did not return
                            // OK.
                            CloseProductProcess(appName);//任务管理器左侧的应用程序的名字
                            if (select.select == DialogResult.OK)//只能更新，无法取消
                            {
                                result = Update(select.result);//新程序的路径
                            }
                        }
                        else//不强制升级
                        {
                            if (select.select == DialogResult.OK)//选择确定升级，否则不升级
                            {
                                CloseProductProcess(appName);
                                result = Update(select.result);
                            }
                        }
                    }
                }
                else if (showNoneDlg)//是否显示 无需要更新时的提示框
                {
                    ShowMessage(info);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(info.resultMsg))
                    info.resultMsg = "无法连接到服务器！";
                MessageBox.Show(info.resultMsg);
            }

            return result;
        }

        /// <summary>
        /// Kills every process that GetProcessesByName matches for appName. If an exception is
        /// thrown for one process, it is logged and the loop stops for the rest.
        /// </summary>
        private void CloseProductProcess(string appName)
        {
            try
            {
                //关闭主程序
                Process[] prcs = Process.GetProcessesByName(appName);
                foreach (Process p in prcs)
                {
                    p.Kill();
                    p.Close();
                    p.Dispose();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(("升级程序关闭主程序异常" + ex));
            }
        }

        /// <summary>
        /// Picks the dialog from the server flags. It shows NONE with the local version, or COERCE
        /// or UNCOERCE with the package version and description. Only the NONE branch catches
        /// exceptions; there select stays DialogResult.None.
        /// </summary>
        private UpdateSelect ShowMessage(CheckUpdateResult info)
        {
            UpdateSelect result = new UpdateSelect();

            if (!info.result.isUpdate)
            {
                try
                {
                    MessageBoxDlg dlg =
                        new MessageBoxDlg(UpdateType.NONE, ConfigService.Instance.Version,
                                          "");

                    result.select = dlg.ShowDialog();
                }
                catch (Exception ex)
                {
                    _logger.Debug(("升级程序错误：" + ex.Message));
                }
            }
            else
            {
                if (info.result.isCoerce)//是否强制升级
                {
                    MessageBoxDlg dlg = new MessageBoxDlg(UpdateType.COERCE, info.result.packageVersion,
                                                          info.result.description
                        );
                    result.select = dlg.ShowDialog();
                }
                else
                {
                    MessageBoxDlg dlg = new MessageBoxDlg(UpdateType.UNCOERCE, info.result.packageVersion,
                                                          info.result.description
                        );
                    result.select = dlg.ShowDialog();
                }
            }

            result.result = info;

            return result;
        }

        /// <summary>
        /// 不同类型实现升级操作
        /// </summary>
        /// <returns>Whether the package was downloaded and unpacked, so update.exe can start.</returns>
        private bool Update(CheckUpdateResult info)
        {
            // Cleared first so that a true value from an earlier call cannot be returned for this
            // one.
            _unpacked = false;
            InitialTokeSource();

            // Only appType 1 downloads anything; any other type returns false straight away.
            if (info.result.appType == 1)//app类型
            {
                string unCompressionPath = "";
                
                try
                {
                    string url = string.Format("http://{0}:{1}/{2}", info.result.appHost,
                                               info.result.appPort, info.result.appUrl);//约定              

                    // The folder sits on the root of the startup drive: a StartupPath of
                    // "C:\App\bin" gives "C:\MBupdate".
                    string mbPath = Path.GetPathRoot(Application.StartupPath) + "MBupdate";

                    GlobalVariant.Instance.MbUpdatePath = mbPath;

                    // 32 hex characters, so each call downloads into a fresh subfolder.
                    string dir = Guid.NewGuid().ToString().Replace("-", "");

                    string path = Path.Combine(mbPath, dir, "update.zip");//文件名称

                    // downloadComplete reads this path to find the zip and its folder, and later
                    // replaces it with the path to update.exe.
                    GlobalVariant.Instance.UpdateAppPath = path;//当前升级应用程序
                   
                    unCompressionPath = Path.Combine(mbPath, dir);
                    if (!Directory.Exists(unCompressionPath))
                        Directory.CreateDirectory(unCompressionPath);

                    // The download starts once the dialog is up, so its end can close it.
                    this._downdlg.Shown += (o, ev) => AsycDownLoad(url, path,
                                 (c, m) =>
                                     {
                                         // The bytes read so far become a percentage: 2048 of 4096
                                         // gives 50.
                                         _downdlg.Progress = Convert.ToInt32(((double)c/(double)m)*1.0*100);
                                         Application.DoEvents();
                                     }//进度
                                 ,
                                 (String s) => { downloadComplete(s); }//下载结束
                        );

                    // Blocks until downloadComplete closes the dialog. By then _unpacked holds the
                    // outcome.
                    this._downdlg.ShowDialog();
                }
                catch (Exception ex)
                {

                    // Any setup or dialog exception is shown and ends the application. The finally
                    // block still cancels the token.
                    MessageBox.Show(ex.Message);
                    Application.Exit();
                }
                finally
                {
                    CancelTokeSource();
                }
            }
            return _unpacked;
        }

        /// <summary>
        /// Returns at once; the download and both callbacks run on a thread-pool task.
        /// </summary>
        private void AsycDownLoad(string url,string localurl, Action<long, long> process,Action<String> complete)
        {
            TaskFactory taskFactory = new TaskFactory();
            CancellationToken token = _tokenSource.Token;

            taskFactory.StartNew(() =>
            {
                Download(url,localurl,0,false,process,complete);
            }, token);
        }

        private void InitialTokeSource()
        {
            _tokenSource = new CancellationTokenSource();
        }

        private void CancelTokeSource()
        {
            if (_tokenSource != null)
                _tokenSource.Cancel();
        }

        /// <summary>
        /// Streams the response body into strFile in 4 KB chunks and reports progress as (bytes so
        /// far, ContentLength). It calls complete with "ok" on success or "error:" plus the message
        /// when an exception is thrown.
        /// </summary>
        private void Download(string Url, string strFile,  long nFileSize = 0, bool bCheckFileSize = false, Action<long, long> process = null, Action<String> complete = null)
        {
            // FileMode.Create truncates any existing file. The file is opened before the request,
            // so a failed request still leaves it behind.
            FileStream strOut = new FileStream(strFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            HttpWebResponse objResp = null;
            long nStart = 0;
            Stream stmResp = null;
            bool bRet = false;
            try
            {
                HttpWebRequest objReq = (HttpWebRequest)WebRequest.Create(Url);
                objReq.AllowAutoRedirect = true;

                // Each read or write may take up to 60 seconds, and NoCacheNoStore keeps a cached
                // copy from being returned.
                objReq.ReadWriteTimeout = 60000;
                objReq.CachePolicy= new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

                
                byte[] buff = new byte[4096];
                int nRead = 0;
                objResp = (HttpWebResponse)objReq.GetResponse();
                stmResp = objResp.GetResponseStream();
                int len = (int)objResp.ContentLength;
                while (true)
                {
                    nRead = stmResp.Read(buff, 0, buff.Length);	

                    nStart += nRead;

                    // Progress is reported before the zero-length check, so the last call carries
                    // the full byte count and reaches 100 percent.
                    if (process != null)
                        process(nStart, len);

                    if (nRead == 0)
                    {
                        break;
                    }
                    strOut.Write(buff, 0, nRead);
                }
                bRet = true;
                strOut.Close();
            }
            catch (System.IO.IOException ex)
            {
                // Both catch blocks close the file, log, and send the "error:" prefix that
                // downloadComplete checks for. The return skips the success report, but the
                // finally block still closes the response.
                strOut.Close();
                
                _logger.ErrorFormat("下载出错:{0}", ex);
                if (complete!=null)
                    complete("error:" + ex.Message);
                return;
            }
            catch (Exception ex)
            {
                strOut.Close();
                _logger.ErrorFormat("下载出错:{0}", ex);
                if (complete != null)
                    complete("error:" + ex.Message);
                return;
            }
            finally
            {
                // Clean up the streams.
                if (stmResp != null) stmResp.Close();
                if (objResp != null) objResp.Close();
            }
            if (bRet)
            {
                _logger.Info("下载完成");
                if (complete != null) complete("ok");
            }
            else
            {
                _logger.Info("下载未完成");
                if (complete != null) complete("not");
            }

        }

        /// <summary>
        /// 提示升级
        /// </summary>
        /// <param name="url"></param>
        /// <param name="desc"></param>
        public void Download(String url,string desc)
        {
            // Downloads url to the file desc with WebClient and shows _downdlg until the download
            // ends. client_DownloadFileCompleted then calls downloadComplete, which unpacks from
            // GlobalVariant.UpdateAppPath rather than desc, so callers must set that path to the
            // same file.
            MessageBox.Show("开始下载");

            StreamWriter log = new StreamWriter(Path.Combine(Path.GetTempPath(), "updater123.log"));
            log.WriteLine(string.Format("{0}?id={1}", url, Guid.NewGuid().ToString()));
            try
            {
                log.WriteLine(string.Format("{0}?id={1}", url, Guid.NewGuid().ToString()));

                WebClient client = new WebClient();
                // Appends an id query holding a new GUID, so every request URL is different.
                Uri u = new Uri(string.Format("{0}?id={1}", url, Guid.NewGuid().ToString()));//便宜到下载处 ，随机配置一个id
                client.DownloadFileAsync(u, desc);
                client.DownloadProgressChanged += client_DownloadProgressChanged;
                client.DownloadFileCompleted += client_DownloadFileCompleted;

                this._downdlg.ShowDialog();
            }
            catch (Exception ex)
            {
                log.WriteLine(ex.Message);
            }
            finally
            {
                log.Close();
            }


        }

        void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            this._downdlg.Progress = e.ProgressPercentage;
        }

        /// <summary>
        /// Runs when the WebClient download ends. On error or cancel, it deletes the folder of
        /// UpdateAppPath with all its contents, reports the error and exits the application.
        /// </summary>
        void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            MessageBox.Show("下载结束");

            if (e.Error != null || e.Cancelled)
            {
                //释放文件夹
                FileInfo info = new FileInfo(GlobalVariant.Instance.UpdateAppPath);
                Directory.Delete(info.DirectoryName, true);
                MessageBox.Show("更新程序下载出错，请稍后再试 "+e.Error, "提示", MessageBoxButtons.OK);


                Application.Exit();


            }

            try
            {
                // An empty string contains no "error:", so downloadComplete goes straight to
                // unpacking.
                downloadComplete("");
            }
            catch (Exception ex)
            {
                _logger.Error("更新程序下载出错", ex);
                MessageBox.Show("更新程序下载出错" + ex.Message);
                Application.Exit();
            }
            finally
            {

            }
        }

        /// <summary>
        /// 下载结束
        /// </summary>
        private void downloadComplete(String info)
        {
            FileInfo dinfo = null;

            if (info.Contains("error:"))
            {
                //释放文件夹
                dinfo = new FileInfo(GlobalVariant.Instance.UpdateAppPath);
                // The recursive delete removes the per-download folder together with the partial
                // zip.
                Directory.Delete(dinfo.DirectoryName, true);

                MessageBox.Show("更新程序下载出错，请稍后再试", "提示", MessageBoxButtons.OK);
                Application.Exit();
                return;
            }

            try
            {
                //解压文件
                ZipFile zip=new ZipFile(GlobalVariant.Instance.UpdateAppPath);

                //取updater的路径，解压到当前文件夹

                dinfo = new FileInfo(GlobalVariant.Instance.UpdateAppPath);

                zip.ExtractAll(dinfo.DirectoryName);

                // After unpacking, update.exe is expected at the root of the zip's folder. The
                // shared path now points there instead of at the zip.
                GlobalVariant.Instance.UpdateAppPath =Path.Combine(dinfo.DirectoryName,"update.exe");
                // Set only after ExtractAll succeeds. An unpacking exception leaves it false, so
                // Update reports failure.
                _unpacked = true;
            }
            catch (Exception ex)
            {
                _logger.Error("更新包解压出错！", ex);
                MessageBox.Show("更新包解压出错！" + ex.Message);
            }
            finally
            {
                // The dialog is closed whether or not the package unpacked, so Update returns.
                if (this._downdlg.GetValidlHandle()&&this._downdlg.InvokeRequired)
                    this._downdlg.Invoke((new MethodInvoker(() =>
                        {
                            this._downdlg.Close();
                        })
                        ));
                else
                    this._downdlg.Close();
            }
            
        }


    }
}
