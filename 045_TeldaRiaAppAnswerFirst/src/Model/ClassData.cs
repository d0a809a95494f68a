/*
 * Shape of the class-info response: a class name and a student array.
 */
namespace TeldaRia.App.AnswerFirst.Model
{
    class ClassData
    {
        public string className;
        public Student[] students;
    }
}
