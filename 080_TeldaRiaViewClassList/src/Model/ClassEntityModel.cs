/*
 * Pairs one teacher and one class with an array of StuInfo student records; all members are plain
 * fields.
 */
namespace TeldaRia.View.ClassList.Model
{
    //班级列表实体类
    public class ClassEntityModel
    {

        //老师ID
        public string teacherId;
        //老师姓名
        public string teacherName;
        //班级ID
        public string classId;
        //班级名称
        public string className;
        public StuInfo[] students;
    }
}
