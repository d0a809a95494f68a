/*
 * Holds a student's identifier, name and connection flag, which starts false.
 */
namespace Grouping.Interface.Model
{
    public class Student
    {
        public bool connected = false;
        public string uid;
        public string uname;
    }
}
