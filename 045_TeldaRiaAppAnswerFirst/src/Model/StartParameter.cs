/*
 * Launch payload serialized to JSON for the external tool. Property names, including their mixed
 * casing, become the JSON keys, so renaming one changes what the tool receives.
 */
using System.Collections.Generic;

namespace TeldaRia.App.AnswerFirst.Model
{
    public class StartParameter
    {
        public int MainProcessId { get; set; }
        public string teacherId { get; set; }
        public string userDir { get; set; }
        public string teacherName { get; set; }
        public string subject_id { get; set; }
        public string subject { get; set; }
        public string grade_level_id { get; set; }
        public string grade_level { get; set; }
        public string classId { get; set; }
        public string className { get; set; }
        public List<StudentParameter> students { get; set; }

        /// <summary>
        /// Holds a one-shot value copied from global state, which is cleared after each read.
        /// </summary>
        public string RemoteParameter { get; set; }

        public string skin { get; set; }
    }

    public class StudentParameter
    {
        public int StudentId { get; set; }
        public string StudentName { get; set; }
    }
}
