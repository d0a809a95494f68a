/*
 * Defines the launch payload that is serialized to JSON for the roll-call executable: the host
 * process id, user directory, teacher, subject, grade and class details, the student list, a
 * remote parameter and the skin name. StudentParameter holds the numeric id and name built from
 * each roster entry.
 */
using System;
using System.Collections.Generic;

namespace TeldaRia.App.RandomCall.Model
{
    public class StartParameter
    {
        public int MainProcessId { get; set; }
        public string teacherId { get; set; }
        public String userDir { get; set; }
        public string teacherName { get; set; }
        public string subject_id { get; set; }
        public string subject { get; set; }
        public string grade_level_id { get; set; }
        public string grade_level { get; set; }
        public string classId { get; set; }
        public string className { get; set; }
        public List<StudentParameter> students { get; set; }
        public string RemoteParameter { get; set; }
        /// <summary>
        /// The setter is internal, so code in other assemblies cannot set the skin.
        /// </summary>
        public string skin { get; internal set; }
    }

    public class StudentParameter
    {
        public int StudentId { get; set; }
        public string StudentName { get; set; }
    }
}
