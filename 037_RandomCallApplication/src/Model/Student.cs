/*
 * Model types for the roll call: a student record, a comparer that matches students by id alone,
 * and a startup parameter bag carrying teacher, subject, grade, class and student list.
 */
using System.Collections.Generic;

namespace RandomCall.Application.Model
{
    internal class StudentComparer : IEqualityComparer<Student>
    {
        public bool Equals(Student x, Student y)
        {
            // Only StudentId counts, so two records with different names but the same id are
            // equal; Except in the view model relies on this to drop students already called.
            return x.StudentId == y.StudentId;
        }

        public int GetHashCode(Student obj)
        {
            return obj.StudentId.GetHashCode();
        }
    }

    public class StartParameter
    {
        public int MainProcessId { get; set; }

        public string TeacherId { get; set; }

        public string UserDir { get; set; }
        public string TeacherName { get; set; }

        public string subject_id { get; set; }

        public string subject { get; set; }

        public string grade_level_id { get; set; }

        public string grade_level { get; set; }

        public string classId { get; set; }

        public string className { get; set; }

        public List<Student> students { get; set; }
        public string RemoteParameter { get; set; }
        public string skin { get; set; }

    } 

    public class Student
    {
        /// <summary>
        /// The defaults form a placeholder: StudentId -1 is the value SaveBehavior treats as no
        /// real student.
        /// </summary>
        public Student()
        {
            StudentId = -1;
            ClassId = "-1";
            StudentName = "?";
        }

        public int StudentId { get; set; }

        public string StudentName { get; set; }

        public string ClassId { get; set; }

        public string Evaluation { get; set; }
    }
}
