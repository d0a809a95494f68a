namespace TeldaRia.App.AppCenter
{
    /// <summary>
    /// An app's state: the server's appAction for the local version (not installed, current, update
    /// offered, update required; 068 reads installed rows as 1) and the download/install steps.
    /// </summary>
    public static class AppStatus
    {
        public const int NoInstalled = 0;
        public const int Normal = 1;
        public const int Installed = 2;
        public const int UnInstall = 3;
        public const int Downloading = 4;
        public const int InStallInProgress = 5;
    }
}
