/*
 * Lets the user view and change stored settings. On construction it loads the saved model into the
 * checkboxes and radio buttons. OK writes the controls back to a model, updates the registry start
 * entry and saves, then disables OK and Cancel until the start checkbox is clicked again. Cancel
 * ends the whole process.
 */
using log4net;
using Microsoft.Win32;
using ProcessBind;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SystemSettings.ViewModel;
using SystemSettings.Models;
using SystemSettings.Framework;
using SystemSettings.Common;

namespace SystemSettings.Pages
{
    /// <summary>
    /// SystemSettings.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSettings : Page
    {
        #region 私有属性
        private SystemSettingsVM sysSetVM;
        /// <summary>
        /// Saving fills this one instance and reuses it across clicks. It is separate from the
        /// model loaded in BindData.
        /// </summary>
        SystemSettingsModel sysSettings = new SystemSettingsModel();

        #endregion

        #region 构造方法
        public SystemSettings()
        {
            sysSetVM = new SystemSettingsVM();
            InitializeComponent();
            BindData();
        }
        #endregion

        #region 私有方法
        private void BindData()
        {
            Action action = () =>
            {
                SystemSettingsModel settings = null;
                // GetData yields null when nothing is stored or reading fails, and in that case
                // the controls keep their XAML state.
                this.sysSetVM.GetData(out settings);
                if (settings != null)
                {
                    // Only a true value is applied, so a stored false leaves the checkbox as XAML
                    // set it.
                    if (settings.IsAutoStart)
                        this.chkStart.IsChecked = true;


                    this.chkMbAutoStart.IsChecked = settings.MobileTeachingStartWithWisdomClassroom;
                    rb_appSound.IsChecked = settings.UseAppSoundInput;
                    rb_pcSound.IsChecked = settings.UsePCSoundInput;
                }
            };
            this.Dispatcher.BeginInvoke(action, null);
        }

        #endregion

        #region 事件处理程序

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            Action action = () =>
            {

                // The registry entry is written or removed on every OK to match the checkbox,
                // whatever its earlier state was.
                if (chkStart.IsChecked.Value)
                {
                    this.sysSettings.IsAutoStart = true;
                    global::SystemSettings.Common.AppStartManager.AutoStart(true, this.sysSetVM.MainAppPath);
                }
                else
                {
                    this.sysSettings.IsAutoStart = false;
                    global::SystemSettings.Common.AppStartManager.AutoStart(false, this.sysSetVM.MainAppPath);
                }

                // GetValueOrDefault turns an unset (null) check state into false.
                this.sysSettings.MobileTeachingStartWithWisdomClassroom = this.chkMbAutoStart.IsChecked.GetValueOrDefault();
                this.sysSettings.UseAppSoundInput = this.rb_appSound.IsChecked.GetValueOrDefault();
                this.sysSettings.UsePCSoundInput = this.rb_pcSound.IsChecked.GetValueOrDefault();
                sysSetVM.SaveData(this.sysSettings);
            };
            // The save runs later on the dispatcher, while the button disabling below happens
            // immediately.
            this.Dispatcher.BeginInvoke(action, null);

            // The buttons stay disabled until chkStart_Click calls BtnClick.
            this.btnOk.IsEnabled = false;
            this.btnOk.Cursor = Cursors.Arrow;
            this.btnCancel.IsEnabled = false;
            this.btnCancel.Cursor = Cursors.Arrow;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole process with exit code 0 rather than only closing the page.
            Environment.Exit(0);

        }

        private void chkStart_Click(object sender, RoutedEventArgs e)
        {
            this.BtnClick();
        }

        /// <summary>
        /// Re-enables OK and Cancel with a hand cursor, and does nothing if they are already
        /// enabled.
        /// </summary>
        private void BtnClick()
        {
            if (!this.btnOk.IsEnabled)
            {
                this.btnOk.IsEnabled = true;
                this.btnOk.Cursor = Cursors.Hand;
                this.btnCancel.IsEnabled = true;
                this.btnCancel.Cursor = Cursors.Hand;
            }
        }
        #endregion

    }
}
