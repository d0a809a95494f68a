/*
 * Forwards a quiet command string unchanged to CameraQuieted subscribers as the event's user
 * state.
 */
using System;
using MobileTeaching.Interfaces;

namespace MobileTeaching
{
    /// <summary>
    /// 接收耳机场景视频展示数据列表命令暂停命令
    /// </summary>
    class ProductDisplayListCommandInvoker : IDisposable
    {
        /// <summary>
        /// 摄像头开始关闭
        /// </summary>
        public event Action<object> CameraQuieted;

        /// <summary>
        /// Subscriber exceptions are caught and dropped, so a failing handler never reaches the
        /// caller of ProductDisplayListFormQuiet.
        /// </summary>
        protected virtual void OnCameraQuieted(object userState)
        {
            try
            {
                CameraQuieted?.Invoke(userState);
            }
            catch (Exception )
            { 
            }
        }



        /// <summary>
        /// 触发视频展示暂停
        /// </summary>
        /// <param name="cmd">命令内容</param>
        public void ProductDisplayListFormQuiet(string cmd)
        {
            OnCameraQuieted(cmd);
        }


        public void Dispose()
        {
        }
    }
}
