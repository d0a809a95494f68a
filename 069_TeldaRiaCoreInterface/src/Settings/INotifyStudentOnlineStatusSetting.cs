/*
 * Declares reading and writing the student online status setting, which is one of three
 * StudentOnlineStatusSetting values; the setter returns a bool result.
 */
namespace TeldaRia.Core.Interface.Settings
{
    public interface INotifyStudentOnlineStatusSetting
    {

        /// <summary>
        ///  从配置文件里读已设置的权限
        /// </summary>
        /// <returns></returns>
        StudentOnlineStatusSetting GetStudentOnlineStatusSetting();

        /// <summary>
        /// 将设置好的权限写入配置文件
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        bool SetStudentOnlineStatusSetting(StudentOnlineStatusSetting setting);
    }

    /// <summary>
    /// Values count from 0 in declaration order, so Notification is 0.
    /// </summary>
    public enum StudentOnlineStatusSetting
    {
        Notification,
        NoNotification,
        AggressiveMode
    }
}
