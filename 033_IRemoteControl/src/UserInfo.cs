/*
 * Carries a user's name and id as two settable strings.
 */
namespace IRemoteControl
{
    /// <summary>
    /// 抢答系统的model类
    /// </summary>
    public class UserInfo
    {
        public string uname { set; get; }

        public string uid { set; get; }
    }
}
