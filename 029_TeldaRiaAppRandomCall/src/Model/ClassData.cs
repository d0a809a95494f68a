/*
 * Holds the class name and student array deserialized from the class-info response.
 */
namespace TeldaRia.App.RandomCall.Model
{
    class ClassData
    {
        public string className; //班级名称
        public Student[] students; //学生列表
    }

}
