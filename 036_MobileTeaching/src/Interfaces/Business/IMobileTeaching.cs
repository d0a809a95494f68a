/*
 * Contract for the mobile-teaching service: lifecycle calls plus events for camera images, video
 * cast, remote connect and disconnect, and errors.
 */
using System;
using System.Collections.Generic;

namespace MobileTeaching.Interfaces.Business
{
    public interface IMobileTeaching
    {
        event System.Action<Exception> ExceptionReceived;

        event System.Action<IList<Uri>> CameraActivated;

        event System.Action<object> CameraQuieted;

        event System.Action<StateChangedEventArgs<bool>> VideoCastActivated;

        event System.Action RemoteConnected;

        event System.Action RemoteDisConnected;

        /// <summary>
        /// 启动遥控服务
        /// </summary>
        void Start();


        /// <summary>
        /// 断开连接
        /// </summary>
        void DisConnect();

        /// <summary>
        /// 停止移动教学服务
        /// </summary>
        void Stop();

        /// <summary>
        /// Declared directly rather than through IDisposable, so a using statement cannot dispose
        /// an IMobileTeaching.
        /// </summary>
        void Dispose();
    }
}
