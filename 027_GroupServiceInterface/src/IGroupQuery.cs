/*
 * Declares group lookup: a Uri overload returns a status message, and a file-path overload returns
 * one class's groups.
 */
using GroupService.Interface.Model;
using GroupService.Interface.Model.Download;
using System;

namespace GroupService.Interface
{
    public interface IGroupQuery
    {
        /// <summary>
        /// Query group download
        /// </summary>
        ResponseMessage Query(Uri uri);

        ClassTransModel Query(string localFileFulleName);
    }
}
