/*
 * Upload payload holding a teacher id, a class id and a list that reuses GroupTransModel from the
 * download namespace.
 */
using GroupService.Interface.Model.Download;
using System.Collections.Generic;

namespace GroupService.Interface.Model.Upload
{
    public class GroupModel
    {
        public string teacherId { get; set; }
        public string classId { get; set; }

        public List<GroupTransModel> groups { get; set; }
    }

}
