/*
 * Contract for downloading several URIs, each mapped to a local file name, reporting bytes and an
 * accompanying object.
 */
using System;
using System.Collections.Generic;

namespace MobileTeaching.Interfaces
{
    public interface IDownloadData
    {
        event System.Action<byte[], object> DataDownloadCompleted;

        void DownloadAsync(Dictionary<Uri, string> uriLocalFileName);
    }
}
