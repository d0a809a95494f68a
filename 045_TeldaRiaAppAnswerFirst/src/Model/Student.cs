/*
 * One student entry from the class-info response; uid is parsed to an integer.
 */
namespace TeldaRia.App.AnswerFirst.Model
{
    public class Student
    {
        public bool connected;
        public string uid;
        public string uname;
    }
}
