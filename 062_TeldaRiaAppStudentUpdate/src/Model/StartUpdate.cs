/*
 * Broadcast message that tells receivers whether to begin an update and which addresses to fetch
 * it from.
 */
using StateManager.Interface.Model;
using System.Runtime.CompilerServices;
using TeldaRia.Core.Interface.Model;

namespace TeldaRia.App.StudentUpdate.Model
{
    /// <summary>
    /// 通知开始升级
    /// </summary>
    public class StartUpdate : Message
    {
        /// <summary>
        /// 广播消息类型
        /// </summary>
        public override string type
        {
            get
            {
                // The getter ignores assignments and always reports "StartUpdate"; the setter only
                // passes the value on to the base.
                return "StartUpdate";
            }
            set
            {
                base.type = value;
            }
        }


        /// <summary>
        /// 开启升级
        /// </summary>
        public bool on { get; set; }


        /// <summary>
        /// 升级地址
        /// </summary>
        public string[] urls { get; set; }
    }
}
