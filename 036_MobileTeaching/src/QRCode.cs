/*
 * Static helpers around the ThoughtWorks QR codec: one encodes a string into a bitmap, and the
 * other reads a bitmap back into its text.
 */
using System.Text;
using ThoughtWorks.QRCode.Codec;
using System.Drawing;
using ThoughtWorks.QRCode.Codec.Data;

namespace MobileTeaching
{
    public static class QRCode
    {
        /// <summary>
        /// 根据字符串生成二维码
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static Bitmap CreateQRCodeImage(string text)
        {
            QRCodeEncoder encoder=new QRCodeEncoder();
            // The text is encoded as UTF-8, so characters outside ASCII become multi-byte
            // sequences in the symbol.
            return encoder.Encode(text,Encoding.UTF8);
        }
        /// <summary>
        /// 解析二维码
        /// </summary>
        /// <param name="bit"></param>
        /// <returns></returns>
        public static string AnalysisQRCode(Bitmap bit)
        {
            var decoder = new ThoughtWorks.QRCode.Codec.QRCodeDecoder();
            // The decoder takes the library's image wrapper rather than a Bitmap, so the bitmap is
            // wrapped first.
            var bImg = new QRCodeBitmapImage(bit);
            return decoder.decode(bImg);
        }
    }
}
