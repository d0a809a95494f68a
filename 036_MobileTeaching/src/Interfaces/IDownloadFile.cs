/*
 * Contract for downloading one URI to a local file, reporting a string on completion.
 */
using System;

namespace MobileTeaching.Interfaces
{
    public interface IDownloadFile
    {
        event System.Action<string> FileDownloadCompleted;

        void DownloadAsync(Uri uri, string localFileName);
    }
}
