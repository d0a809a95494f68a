using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Extension;
using TeldaRia.Core.DataAccess;
using TeldaRia.Core.Interface.Enums;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Services;

namespace TeldaRia.App.ClassroomRecord
{
    /// <summary>
    /// What MainWindow shows: the classes, the lessons of the chosen class on the chosen day, and
    /// per lesson its recorded files and its questions with their answers.
    /// </summary>
    public class ClassRecordViewModel : INotifyPropertyChanged
    {
        private ClassModel _selectedClass;
        private string _date;

        public event PropertyChangedEventHandler PropertyChanged;

        public List<ClassModel> ClassList { get; } = ClassManageService.Instance.GetClassList();

        /// <summary>
        /// The class in session until another is chosen.
        /// </summary>
        public ClassModel SelectedClass
        {
            get { return _selectedClass ?? (_selectedClass = ClassList.FirstOrDefault(c => c.class_id == GlobalVariant.CurrentClass?.class_id)); }
            set { _selectedClass = value; OnPropertyChanged("Lessons"); }
        }

        /// <summary>
        /// The day as the date box shows it (yyyy-MM-dd).
        /// </summary>
        public string Date
        {
            get { return _date; }
            set { _date = value; OnPropertyChanged("Lessons"); }
        }

        /// <summary>
        /// The lessons of the class that started on the day.
        /// </summary>
        public List<Lesson> Lessons
        {
            get
            {
                DateTime day;
                if (SelectedClass == null || !DateTime.TryParse(Date, out day))
                    return new List<Lesson>();
                return TeachRecordService.Instance.GetModelList(new TeachRecord { ClassID = SelectedClass.class_id, StartTime = day.ToUnixStamp() - 1, EndTime = day.AddDays(1).ToUnixStamp() })
                    .Select(t => new Lesson { TeachID = t.TeachID, StartTime = t.StartTime, EndTime = t.EndTime, ClassID = t.ClassID }).ToList();
            }
        }

        public List<QuestionItem> Questions { get; private set; }

        /// <summary>
        /// The files of the lesson recorded as the given type.
        /// </summary>
        public List<string> GetRecordList(RecordTypes type, int teachId)
        {
            return new ContentRecordDao().GetRecordListByTeachID(teachId).Where(r => r.RecordType == (int)type).Select(r => r.Content).ToList();
        }

        public void GetQuestionRecords(int teachId)
        {
            Questions = QARecordService.Instance.GetQuestionRecordsByTeachID(teachId).Select((q, i) => new QuestionItem { No = i + 1, Record = q }).ToList();
            OnPropertyChanged("Questions");
        }

        public List<AnswerRecord> GetAnswerRecords(QuestionRecord question)
        {
            return QARecordService.Instance.GetAnswerReceordsByQuestions(new List<QuestionRecord> { question });
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// A lesson as the lesson box lists it: by its start time.
    /// </summary>
    public class Lesson : TeachRecord
    {
        public string Name
        {
            get { return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(StartTime).ToLocalTime().ToString("HH:mm"); }
        }
    }

    /// <summary>
    /// A question of the lesson with its number in the list.
    /// </summary>
    public class QuestionItem
    {
        public int No { get; set; }
        public QuestionRecord Record { get; set; }
    }
}
