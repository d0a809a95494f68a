using System.Collections.Generic;

namespace AnswerFirst.Application.Model
{
    /// <summary>
    /// The one argument 045 passes: its StartParameter as JSON with single quotes (Json.NET reads
    /// both, and matches teacherId, userDir and teacherName whatever their case).
    /// </summary>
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
    }

    public class Student
    {
        public int StudentId { get; set; }
        public string StudentName { get; set; }
    }
}
