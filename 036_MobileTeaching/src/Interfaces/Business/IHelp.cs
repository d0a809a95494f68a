/*
 * Contract for getting the app's download address as a string.
 */
namespace MobileTeaching.Interfaces.Business
{
    public interface IHelp
    {
        string GetAppDownloadUrl();
    }
}
