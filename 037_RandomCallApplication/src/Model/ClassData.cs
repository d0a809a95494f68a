/*
 * Field-only records for a named class holding an array of student nodes, each with an id, a name
 * and a connected flag.
 */
namespace RandomCall.Application.Model
{
    internal class ClassData
    {
        public string className;

        public Student_Node[] students;
    }

    public class Student_Node
    {
        public bool connected;

        public string uid;

        public string uname;
    }
}
