/*
 * Describes one student within one class: string class id and name, integer user id and type,
 * their names, and a class_admin flag.
 */
namespace TeldaRia.View.ClassList.Model
{
    public class StuInfo
    {
        public string class_id { get; set; }
        public string class_name { get; set; }
        public int user_id { get; set; }
        public string user_name { get; set; }
        public int user_type { get; set; }
        public string user_type_name { get; set; }
        public bool class_admin { get; set; }
    }
}
