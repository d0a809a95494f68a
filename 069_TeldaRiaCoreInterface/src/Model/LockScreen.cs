namespace TeldaRia.Core.Interface.Model
{
    /// <summary>
    /// LockScreen
    /// </summary>
    public class LockScreen : Message
    {
        /// <summary>
        /// LockScreen
        /// </summary>
        public LockScreen() { }

        /// <summary>
        /// 消息在txPlatform中的类型
        /// </summary>
        public override string type
        {
            // Fixed tag; setting type has no effect because the override defines no setter.
            get { return "LockScreen"; }
        }

        /// <summary>
        /// 锁定为true，解锁为false
        /// </summary>
        public bool on { get; set; }
    }
}
