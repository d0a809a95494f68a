/*
 * Contract for downloading several URIs, each mapped to a local file name, reporting completion
 * per string.
 */
using System;
using System.Collections.Generic;

namespace MobileTeaching.Interfaces
{
    public interface IDownloadFiles
    {
        event System.Action<string> FileDownloadCompleted;

        void DownloadAsync(Dictionary<Uri, string> uriLocalFileName);
    }
}
