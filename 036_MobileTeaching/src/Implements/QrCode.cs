/*
 * Implements the IQrCode contract by passing the text directly to the static QRCode helper, which
 * returns the encoded bitmap.
 */
using ThoughtWorks.QRCode.Codec;
using System.ComponentModel.Composition;
using System.Drawing;
using MobileTeaching.Interfaces;

namespace MobileTeaching.Implements
{
    /// <summary>
    /// 二维码模块的生成二维码功能
    /// </summary>
    public class QrCode : IQrCode
    {
        public Bitmap CreateQrCodeImage(string text)
        {
            return QRCode.CreateQRCodeImage(text);
        }
    }
}
