using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using RandomCall.Application.Model;

[assembly: InternalsVisibleTo("TeldaRia.Tests")]

namespace RandomCall.Application.ViewModel
{
    public partial class RandomCallViewModel
    {
        /// <summary>
        /// Takes the class context from the one argument 029 passes: its StartParameter as JSON with
        /// single quotes (teacherId, userDir and teacherName match whatever their case).
        /// </summary>
        internal static void Start(string argument)
        {
            var start = JsonConvert.DeserializeObject<StartParameter>(argument);
            StudentList = start.students ?? new List<Student>();
            MainProcessId = start.MainProcessId;
            ClassId = start.classId;
            ClassName = start.className;
            TeacherId = start.TeacherId;
            TeacherName = start.TeacherName;
            subject_id = start.subject_id;
            subject = start.subject;
            grade_level_id = start.grade_level_id;
            grade_level = start.grade_level;
            UserDir = start.UserDir;
            RemoteParameter = start.RemoteParameter;
        }
    }
}
