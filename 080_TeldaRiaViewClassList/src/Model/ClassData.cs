/*
 * Carries an integer result code, a message string and an array of StuInfo student records.
 */
namespace TeldaRia.View.ClassList.Model
{
    public class ClassData
    {
        public int result { get; set; }
        public StuInfo[] data { get; set; }
        public string msg { get; set; }
    }
}
