/*
 * Declares group writing: Upload takes a Uri and a GroupModel and returns a status message;
 * SaveToFile takes the ClassTransModel shape that IGroupQuery reads back from a file path.
 */
using GroupService.Interface.Model;
using GroupService.Interface.Model.Upload;
using GroupService.Interface.Model.Download;
using System;


namespace GroupService.Interface
{
    public interface IGroupSave
    {
        /// <summary>
        /// To upload the group division information
        /// </summary>
        ResponseMessage Upload(Uri uri, GroupModel message);

        void SaveToFile(ClassTransModel cem, string entityFileFullName);
    }
}
