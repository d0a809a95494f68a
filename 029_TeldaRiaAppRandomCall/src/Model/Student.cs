/*
 * Holds one roster entry from the class-info response: a connection flag, a user id and a name.
 */
namespace TeldaRia.App.RandomCall.Model
{
    public class Student
    {
        public bool connected;
        public string uid;
        public string uname;
    }
}
