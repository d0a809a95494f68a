/*
 * Carries the settings that the System Settings page loads and saves through the JSON store. The
 * two sound-input flags mirror a pair of radio buttons on that page.
 */
using System;

namespace SystemSettings.Models
{
    [Serializable]
    public class SystemSettingsModel
    {
        /// <summary>
        /// Saving this flag also writes or removes the registry start entry through
        /// AppStartManager.
        /// </summary>
        public bool IsAutoStart { get; set; }

        /// <summary>
        /// 移动授课随智慧课堂客户端自动启动
        /// </summary>
        public bool MobileTeachingStartWithWisdomClassroom { get; set; }

        /// <summary>
        /// 开关开启,使用移动授课内置的外接声卡输入
        /// </summary>
        public bool UseAppSoundInput { get; set; }
        /// <summary>
        /// 开关关闭,使用电脑上的Windows系统设置端口输入
        /// </summary>
        public bool UsePCSoundInput { get; set; }
    }
}
