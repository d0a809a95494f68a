/*
 * Parses a picture command's JSON payload into absolute image URIs and hands the list to
 * PictureReceived subscribers. Handler exceptions are not caught here, so they reach the caller.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MobileTeaching
{
    /// <summary>
    /// 图片命令调用者
    /// </summary>
    class PictureCommandInvoker : IDisposable
    {
        /// <summary>
        /// 图片接收
        /// </summary>
        public event Action<IList<Uri>> PictureReceived;
        /// <summary>
        /// 图片接收回调
        /// </summary>
        /// <param name="obj"></param>
        public void ImageReceiveCallback(string obj)
        {
            // The payload must carry an images array; without one, images is null and the foreach
            // below throws.
            string[] images = JsonConvert.DeserializeObject<PicturePresenter>(obj).images;
            IList<Uri> uriList = new List<Uri>();
            foreach (string image
                in images)
            {
                uriList.Add(new Uri("http://localhost:7017" + image));
            }

            OnPictureReceived(uriList);
        }

        internal virtual void OnPictureReceived(IList<Uri> uriList)
        {
            if(PictureReceived != null)
            {
                PictureReceived(uriList);
            }
        }

        public void Dispose()
        {
        }
    }
}
