/*
 * Contract for producing the text that a connection QR code encodes.
 */
namespace MobileTeaching.Interfaces.Business
{
    public interface ILinkReady
    {
        string QrCodeString();
    }
}
