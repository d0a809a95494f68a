/*
 * Declares the contract for a grouping view model: class and teacher context, student and group
 * counts, a start and end pair, group-related events, and saving groups. Because it extends
 * INotifyPropertyChanged, implementers can raise change notifications for these properties.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Grouping.Interface.Model;
namespace IGrouping.Interface
{
    public interface IGroupingViewModel: INotifyPropertyChanged
    {
        bool ExistsLocalGroup { get; }
        string TeacherId { get; set; }
        string UserDir { get; set; }
        string ClassId { get; set; }
        string ClassName { get; set; }
        int MainProcessId { get; set; }

        event Action<int> SelectTeamReceived;
        event Action<int, string> UploadGroupCompleted;

        List<Student> AllStudents { get; }
        void LoadStudents();

        int NumberOfStudents { get; set; }
        int NumberOfGroupedStudents { get; set; }
        int NumberOfOnline { get; set; }
        int GroupCount { get; set; }

        void Start();
        void End();


        /// <summary>
        /// Each Group key maps to the list of students in it.
        /// </summary>
        Dictionary<Group, List<Student>> Groups { get; }
        void Save(Dictionary<Group, List<Student>> groups);
    }
}
