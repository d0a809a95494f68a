/*
 * Models recorded user behavior. A UserDataModel is one recording session with an id, app name,
 * user, version and start and stop times, and it holds a list of UserActionModel entries. Each
 * entry has a key, an id, a time and string values. UserActionList starts out null, and
 * EnumUserActionId names the action ids, which are stored as strings.
 */
using System;
using System.Collections.Generic;

namespace TeldaRia.Core.Interface.Model.UserBehavior
{
    public class UserDataModel
    {

        public UserDataModel()
        {
            // Each instance gets a new GUID string as its id; both times are taken at
            // construction, so StopRecordTime equals roughly StartRecordTime until it is set.
            this.DataID = Guid.NewGuid().ToString();
            this.StartRecordTime = DateTime.Now;
            this.StopRecordTime = DateTime.Now;
        }
        public string DataID { get; set; }
        
      public string AppName { get; set; }

       public string UserID { get; set; }

       public string AppVersion { get; set; }

       public DateTime StartRecordTime { get; set; }

       public DateTime StopRecordTime { get; set; }
       /// <summary>
       /// 用户行为内容
       /// </summary>
       public List<UserActionModel> UserActionList { get; set; }
    }

    /// <summary>
    /// 用户行为内容
    /// </summary>
    public class UserActionModel
    {
        /// <summary>
        ///用户行为类型 
        /// </summary>
        public string ActionKey { get; set; }
       /// <summary>
       /// 用户行为ID-参看行为ID定义
       /// </summary>
        public string ActionID { get; set; }
        /// <summary>
        /// 用户行为时间
        /// </summary>
        public string ActionTime { get; set; }

        public Dictionary<string, string> ActionValues { get; set; }

        public UserActionModel()
        {
            // ActionTime is stored as text from DateTime.ToString, so its format follows the
            // current culture; ActionID defaults to "Click".
            this.ActionTime = DateTime.Now.ToString();
            this.ActionID = EnumUserActionId.Click.ToString();
        }
    }

    public enum EnumUserActionId
    {
        Click,
        Open,
        Close,
        Add,
        Remove,
        Update,
        Get
    }
}
