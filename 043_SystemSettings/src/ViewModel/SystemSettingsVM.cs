/*
 * Connects the System Settings page to storage. It saves and loads the settings model through the
 * JSON store under fixed table and key names, logging failures instead of throwing. It also
 * exposes button colours from config and the main program path used for the sign-in start entry.
 */
using System;
using SystemSettings.Common;
using static SystemSettings.Common.Log;
using SystemSettings.Framework;
using SystemSettings.Models;

namespace SystemSettings.ViewModel
{
    public class SystemSettingsVM : BaseVM
    {

        public string BtnOkBackColor
        {
            get { return this.GetConfigNodeValue<string>("systemSettingsPagebtnOkBackColor", "#40a58c"); }
        }

        public string BtnCancelBackColor
        {
            get { return this.GetConfigNodeValue<string>("systemSettingsPagebtnCancelBackColor", "#a1b1ad"); }
        }

        public string MainAppPath
        {
            get
            {
                // Read from the shared AppModel each time, so the registry entry uses whatever
                // path is set there when OK is pressed.
                return AppModel.MainAppPath;
            }
        }

        public void SaveData(SystemSettingsModel model)
        {
            try
            {
                this.SaveToJsonDb<SystemSettingsModel>(model, SystemDirList.SystemSettingsDb, SystemFileList.SystemSettingsDb);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the page gets no sign that saving did not happen.
                Logger.Error("保存设置数据错误。",ex);
            }
        }

        public void GetData(out SystemSettingsModel model)
        {
            try
            {
                // BaseVM already turns read failures into default, so failures here mostly surface
                // as a null model rather than reaching the catch.
                model = this.GetDataByKey<SystemSettingsModel>(SystemDirList.SystemSettingsDb, SystemFileList.SystemSettingsDb);
            }
            catch (Exception ex)
            {
                Logger.Error("读取设置数据错误。",ex);
                model = null;
            }
        }

        private T GetConfigNodeValue<T>(string nodeKey, T defaultValue)
        {
            var configFilePath = Common.ConfigHelper.GetConfigFilePathFromAppConfig("appConfig");

            return Common.ConfigHelper.GetConfigNodeValue<T>(configFilePath, nodeKey, defaultValue);
        }
    }
}
