/*
 * Describes one class by id, name and grade level, all held as strings.
 */
namespace TeldaRia.View.ClassList.Model
{
    //班级信息
    public class ClassInfo
    {
        //班级ID
        public string class_id;
        //班级名称
        public string class_name;
        //班级等级
        public string grade_level_id;
        public string grade_level;
    }
}
