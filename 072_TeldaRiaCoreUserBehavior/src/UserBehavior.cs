/*
 * Collects user actions in memory and writes them as a single XML document under the application's
 * base directory. The constructor fixes the app name, version and date-based path strings once.
 * AddUserBehavior appends to the shared action list, and SaveFile snapshots that list, stamping
 * the stop time and current user ID. The list is never cleared, so each SaveFile writes a new file
 * that repeats all earlier actions.
 */
using System;
using System.Timers;
using System.ComponentModel.Composition;
using TeldaRia.Core.Rest;
using RestSharp;
using System.Xml.Linq;
using System.IO;
using System.Collections.Generic;
using TeldaRia.Core.Interface.Model.UserBehavior;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Common.AliyunSDK;
using System.Diagnostics;
using Newtonsoft.Json;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.AOPAttributes;
using log4net;
using System.Threading.Tasks;
using TeldaRia.Core.Interface.Model.User;

namespace TeldaRia.Core.UserBehavior
{
    [Export(typeof(IUserBehavior))]
    public class UserBehavior : IUserBehavior
    {
        private UserDataModel userDataModel;
        readonly string ftpName = "<ftp-user>";
        readonly string ftpPwd = "<ftp-password>";
        string RemotePath;
        string RemotePathName;
        string fullFileName;
        private string FileExt = ".xml";
        private log4net.ILog _logger = log4net.LogManager.GetLogger("UserBehavior");

        public UserBehavior()
        {
            userDataModel = new UserDataModel();
            userDataModel.UserActionList = new List<UserActionModel>();
            userDataModel.AppName = TeldaRia.Core.Common.GlobalVariant.GetValue<string>("appName");
            userDataModel.AppVersion = TeldaRia.Core.Common.GlobalVariant.GetValue<string>("appVersion");
            var date = System.DateTime.Now.ToString("yyyy-MM-dd");
            // The date is taken once at construction, so an instance that lives past midnight
            // keeps its start date in these paths.
            RemotePath = "Stat/Task/" + userDataModel.AppName + "/" + date + "/";
            RemotePathName = "Stat/Name/" + userDataModel.AppName + "/" + date + "/";
        }

        public void AddUserBehavior(string actionKey, string actionID, Dictionary<string, string> actionData)
        {
            userDataModel.UserActionList.Add(new UserActionModel() { ActionID = actionID, ActionKey = actionKey, ActionValues = actionData });
        }

        #region 保存文件到本地
        private string UserActionPath
        {
            get
            {
                // The trailing backslash lets SaveFile append file names directly to this path.
                return AppDomain.CurrentDomain.BaseDirectory + "user\\UserActionPath\\";
            }
        }
        public void SaveFile()
        {
            try
            {
                // If no user ID is set, UserID keeps its previous value.
                if (GlobalVariant.GetValue<string>("userID") != null)
                {
                    userDataModel.UserID = TeldaRia.Core.Common.GlobalVariant.GetValue<string>("userID");
                }
                // The name has the form <userID>_<yyyy-MM-dd>_<32 hex digits>.xml. The GUID makes
                // each name unique, and an empty user ID makes it start with "_".
                fullFileName = UserActionPath + userDataModel.UserID + DateTime.Now.ToString("_yyyy-MM-dd_") + Guid.NewGuid().ToString().Replace("-", "") + FileExt;
                if (!Directory.Exists(UserActionPath))
                {
                    Directory.CreateDirectory(UserActionPath);
                }
                if (File.Exists(fullFileName))
                {
                    File.Delete(fullFileName);
                }
                userDataModel.StopRecordTime = DateTime.Now;
                XElement userRoot = new XElement("UserUseData");
                userRoot.Add(new XElement("AppName", TeldaRia.Core.Common.GlobalVariant.GetValue<string>("AppName")));
                userRoot.Add(new XElement("CurrentVersion", userDataModel.AppVersion));
                userRoot.Add(new XElement("UserId", userDataModel.UserID));
                userRoot.Add(new XElement("Id", userDataModel.DataID));
                userRoot.Add(new XElement("StartRecordTime", userDataModel.StartRecordTime));
                userRoot.Add(new XElement("EndRecordTime", userDataModel.StopRecordTime));
                XElement actionListNode = new XElement("UserActionList");
                userRoot.Add(actionListNode);

                foreach (var item in userDataModel.UserActionList) //加载ActionKey
                {
                    XElement actionItem = new XElement("UserActionItem");
                    actionItem.Add(new XElement("ActKey", item.ActionID + "_" + item.ActionKey));
                    // An ActionTime that DateTime.Parse cannot read throws and sends control to
                    // the catch before anything is saved, so no file is written.
                    actionItem.Add(new XElement("ActTime", DateTime.Parse(item.ActionTime)));

                    // Action values are stored as JSON text inside the XML element rather than as
                    // nested elements.
                    var values = JsonConvert.SerializeObject(item.ActionValues);
                    XElement actionData = new XElement("UserActionData", values);
                    actionItem.Add(actionData);

                    actionListNode.Add(actionItem);
                }
                userRoot.Save(fullFileName);
            }
            catch (Exception ex)
            {
                _logger.Debug("保存用户收集文件出错！");
                _logger.Debug(ex);
            }
            _logger.Debug("保存用户文件成功");
        }

        public void UpdateFile()
        {
        }

        #endregion
        #region notSave

        public void AddUserBehavior<T>(string actionID, Dictionary<string, string> actionData)
        {
            // Records under the literal action key "T", whatever the type argument.
            AddUserBehavior("T", actionID, actionData);
        }

        #endregion
    }
}
