/*
 * Menu entry, exported through MEF as an IMenuViewModel named "AnswerInternetMonitor", that starts
 * and stops the interconnect monitoring module. An On click while no form is open stops any
 * running answer session and asks the app service to post a SubmitAnswer question. Only if that
 * succeeds does it open the monitor form and record the working mode. Any other click stops
 * answering when the mode is SubmitAnswer and closes and disposes the form; errors are logged
 * instead of thrown.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using TeldaRia.App.AnswerDevice;
using TeldaRia.App.AnswerDevice.Service;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.View;
using TeldaRia.Core.Interface.ViewModel;
namespace TeldaRia.App.AnswerInternetMonitor

{
    /// <summary>
    /// The export Name matches AppKey and the key that FrmInternetMonitor sends to ChangeState when
    /// it closes.
    /// </summary>
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "AnswerInternetMonitor")]
    public class InternetMonitorVM : IMenuViewModel, IDisposable
    {
        private FrmInternetMonitor frm = null;

        /// <summary>
        /// 本应用模块唯一标识
        /// </summary>
        private string AppKey => "AnswerInternetMonitor";

        public void MenuClick(MenuState state, params object[] parameters)
        {
            try
            {
                IAppService app = AppService.Instance;
                // An On click while a form is already open does not match here, so it takes the
                // else branch and stops the module like an Off.
                if (state == MenuState.On && frm == null)
                {
                    //互斥启动情况1 当前工作模式下
                    if (GlobalVariant.GetValue<bool>("isWorking"))
                    {
                        app.AnswerDevice.StopAnswer();
                        GlobalVariant.SetValue<bool>("isWorking", false);
                    }
                    bool blRet = false;
                    // PostQuestion reports success through blRet; if it stays false, nothing is
                    // opened, frm stays null and isWorking stays false.
                    app.PostQuestion(WorkMode.SubmitAnswer, string.Empty, AppKey, ref blRet);
                    if (blRet)
                    {
                        this.frm = new FrmInternetMonitor();
                        app.DataClear(app);
                        //启动成功设置当前工作模式
                        GlobalVariant.SetValue<bool>("isWorking", true);
                        GlobalVariant.CurrentWorkMode = WorkMode.SubmitAnswer.ToString();
                        var mainToolVisiableCtrl = GlobalVariant.GetValue<IVisiable>("MainMenuToolVisiable");
                        // Hides this module's toolbar entry and shows it again once that task
                        // completes; if no control is registered, the whole chain is skipped by
                        // the null-conditional.
                        mainToolVisiableCtrl?.SetVisiable(this.AppKey, false, null).ContinueWith((t) =>
                        {
                            mainToolVisiableCtrl.SetVisiable(this.AppKey, true);
                        });
                        this.frm.Show();
                    }
                }
                else
                {

                    //部分应用无结束作答情况
                    if (GlobalVariant.CurrentWorkMode == WorkMode.SubmitAnswer.ToString())
                    {
                        app.AnswerDevice.StopAnswer();
                    }
                    // The null-conditional makes this false when no form is open; owned forms are
                    // closed before their owner.
                    if (this.frm?.OwnedForms != null)
                    {
                        foreach (var form in this.frm.OwnedForms)
                        {
                            form.Close();
                        }
                        this.frm.Close();
                        this.frm.Dispose();
                        this.frm = null;
                    }
                }

            }
            catch (Exception e)
            {
                Core.Common.Logger.Log.Error($"互联监控功能异常。{e}");
            }
        }

        /// <summary>
        /// Only the form is released.
        /// </summary>
        private void Dispose(bool isdispose)
        {
            if (this.frm != null && isdispose)
            {
                this.frm.Dispose();
                this.frm = null;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
