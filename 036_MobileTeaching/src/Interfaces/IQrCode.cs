/*
 * Contract for turning a string into a QR code bitmap.
 */
using System.Drawing;

namespace MobileTeaching.Interfaces
{
    public interface IQrCode
    {
        Bitmap CreateQrCodeImage(string text);
    }
}
