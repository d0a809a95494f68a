using System;
using TeldaRia.Core.Interface.Model.UserBehavior;

namespace TeldaRia.Core.Common
{
    public static partial class GlobalVariant
    {
        /// <summary>
        /// 批次号: marks the interactions reported by this run of the program.
        /// </summary>
        public static string InteractionID { get; set; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// 存储设备 (ali_deviceinfo), fetched by the main toolbar (082).
        /// </summary>
        public static NetDevice NetDevice { get; set; }
    }
}
