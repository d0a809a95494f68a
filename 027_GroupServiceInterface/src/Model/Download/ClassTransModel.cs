/*
 * Download shapes: a class id with its group array, and a response message extended with one such
 * class.
 */
namespace GroupService.Interface.Model.Download
{
    public class ClassTransModel
    {
        public string classId;

        public GroupTransModel[] groups;
    }

    public class DownloadResponseMessage : ResponseMessage
    {
        public ClassTransModel classGroup;
    }
}
