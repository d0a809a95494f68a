/*
 * Download group records: each group carries two numeric ids, a name and a member array of
 * students, each holding an id and name.
 */
namespace GroupService.Interface.Model.Download
{
    public class GroupTransModel
    {
        public int groupId;
        public int localGroupId;
        public string groupName;
        public StudentTransModel[] memberList { get; set; }
    }

    public class StudentTransModel
    {
        public string userId;
        public string userName;
    }

}
