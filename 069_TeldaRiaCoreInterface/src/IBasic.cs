using System;
using TeldaRia.Core.Interface.Model.Basic;

namespace TeldaRia.Core.Interface
{
    public interface IBasic
    {
        #region APP
        bool CheckAppUpdate();
        void AppUpdate();
        /// <summary>
        /// Checks the runtime environment; separate from update checks.
        /// </summary>
        void CheckEnvInfo();
        #endregion

        #region 时间
        /// <summary>
        /// 获取比较本地时间和守护进程时间
        /// </summary>
        /// <returns></returns>
        bool CheckLocalTime();
        #endregion

        #region 网络
        /// <summary>
        /// 启动网络监测
        /// </summary>
        void StartMoniterNetWork();
        /// <summary>
        /// 获取当前网络状态
        /// </summary>
        NetworkStatFlag CurrentNetworkState { get; }
        /// <summary>
        /// 网络状态发送变化时的通知
        /// </summary>
        event EventHandler<NetworkStatEventArgs> NetworkConnecting;
        /// <summary>
        /// 设置网络状态
        /// </summary>
        /// <param name="online"></param>
        void SetNetworkState(int online);
        /// <summary>
        /// 停止网络监测
        /// </summary>
        void StopMoniterNetWork();
        #endregion

        #region 数据字典
        /// <summary>
        /// 更新数据字典
        /// </summary>
        void UpdateSysDic();
        #endregion

    }
}
