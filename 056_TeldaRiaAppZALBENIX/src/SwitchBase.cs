using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using log4net;
using System.Reflection;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;

namespace TeldaRia.App.ZALBENIX
{
    public abstract class SwitchBase : ISwitch
    {
        protected static ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [Import(typeof(IRecordInClass), AllowDefault = true)]
        private Lazy<IRecordInClass> recordService;

        public abstract bool Operator(bool ison);

        /// <summary>
        /// Returns true only when the helper replies with an empty body. Any non-empty reply gives
        /// false, and exceptions such as HTTP or connection errors are logged and give false
        /// instead of being thrown.
        /// </summary>
        protected virtual bool Post(Message message, string source = "/classroomControl")
        {
            try
            {
                var json = JsonConvert.SerializeObject(message);
                var sendData = Encoding.UTF8.GetBytes(json);
                using (var client = new WebClient())
                {
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    // A missing leading slash is added, so "x" and "/x" reach the same path.
                    var recvData = client.UploadData("http://127.0.0.1:7017" + (source.StartsWith("/")
                        ? source
                        : ("/" + source)), sendData);
                    if (String.IsNullOrEmpty(Encoding.UTF8.GetString(recvData)))
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception err)
            {
                Log.Error("发送消息到node服务期间异常:", err);
                return false;
            }
        }

        protected void UploadAction(string actionID, string actionName)
        {
            // Recording is skipped when the imported service resolves to null.
            if (this.recordService?.Value != null)
            {
                this.recordService.Value.UploadAction(actionID, actionName);
            }
        }
    }
}
