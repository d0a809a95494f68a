/*
 * Shared state for one random-call round. A lazily created singleton holds the current student,
 * name font size, color and round flags that the pages bind to. RandomStartCommand starts a
 * pool-thread loop that keeps picking from the static StudentList. It also starts a pool task that
 * waits for that loop and then saves the pick through AppService, and a 3000 ms timer that sets
 * _isCancelRandom to stop both. When the loop stops, it raises CurrentStudentChanged with the
 * final student. Dispose, DisposeVM and EvaluateCommand clear the singleton, so the next Instance
 * read builds a fresh model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeldaRia.App.RandomCall.Model;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Threading;
using System.IO;
using System.Windows.Input;
using TeldaRia.App.RandomCall.Commands;
using Newtonsoft.Json;
using TeldaRia.App.AnswerDevice.Models;
using TeldaRia.App.AnswerDevice.Service;
using TeldaRia.Core.Common.AOPAttributes;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface.Model.UserBehavior;
using TeldaRia.Core.Interface;

namespace TeldaRia.App.RandomCall.ViewModel
{
    public class RandomCallViewModel : ViewModelBase
    {
        #region 成员
        /// <summary>
        /// Backing field of Instance. Once it is set to null, the next Instance read creates a new
        /// model.
        /// </summary>
        static RandomCallViewModel _randomCallViewModel;
        Student _currentStudent;
        double _fontSize;
        bool _isRandomming;
        bool _isRandomCompleted;
        /// <summary>
        /// Stop signal, set by the timer callback or Dispose and read without locking by the
        /// picking loop and the saving task. It is never set back to false, so a later start on the
        /// same instance stops after one pick.
        /// </summary>
        bool _isCancelRandom;
        bool _isEvaluated;
        /// <summary>
        /// Per-instance interaction id; the "N" format gives 32 hex digits without dashes.
        /// </summary>
        string _ricID = Guid.NewGuid().ToString("N");

        string _forgroundColor;
        /// <summary>
        /// One-shot round timer. It is non-null only while a round is running, which is what
        /// RandomStartCommand checks.
        /// </summary>
        System.Threading.Timer _timer;
        /// <summary>
        /// Result of the picking loop's BeginInvoke. The saving task waits on its handle so that it
        /// reads CurrentStudent only after the loop's last set.
        /// </summary>
        IAsyncResult _spin;

        /// <summary>
        /// A blank Student is set so that CurrentStudent is not null for bindings before any pick.
        /// IsRandomming is true from construction, not from the start command.
        /// </summary>
        RandomCallViewModel()
        {
            IsRandomming = true;
            IsRandomCompleted = false;
            IsEvaluated = false;
            FontSize = 64;
            ForgroundColor = "#a17415";
            CurrentStudent = new Student();
        }


        void ComposeParts()
        {
            string pluginsDir = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Plugins");
            DirectoryCatalog parts = new DirectoryCatalog(pluginsDir);
            AggregateCatalog aggregateCatalog = new AggregateCatalog(parts);
            CompositionContainer container = new CompositionContainer(aggregateCatalog);
            container.ComposeParts(this);
        }

        /// <summary>
        /// Runs on a pool thread via BeginInvoke. The ids are shuffled by ordering on fresh Guids.
        /// Each pass then picks a random id, finds the student, sizes the font and sets
        /// CurrentStudent, about every 10 ms until _isCancelRandom is seen. StudentList must be set
        /// and non-empty: with zero ids, arr[0] throws, and the loop ends without raising the
        /// event.
        /// </summary>
        void RandomStudents()
        {
            var action = new Action(() =>
            {
                var sTemp = StudentList.Select(s => s.StudentId).OrderBy(i=> Guid.NewGuid()).ToArray();

                while (true)
                {
                    var sid = GetRandom(sTemp);
                    var student = StudentList.First(s => s.StudentId == sid);
                    // A name of six or more characters gets 40, e.g. a seven-letter name; a
                    // three-letter name gets 64.
                    FontSize = student.StudentName.Length >= 6 ? 40 : 64;
                    CurrentStudent = student;
                    // The flag is checked after the set, so the student shown when the round stops
                    // is the final pick.
                    if (_isCancelRandom)
                    {
                        break;
                    }
                    Thread.Sleep(10);
                }
                OnCurrentStudentChanged(CurrentStudent);
            });
            _spin = action.BeginInvoke(null, null);
        }


        /// <summary>
        /// Returns arr[k] with k drawn from 0 to arr.Length - 1; e.g. a length of 5 gives k in
        /// 0..4.
        /// </summary>
        int GetRandom(int[] arr)
        {
            Random rand = new Random();
            int index = rand.Next(arr.Length);
            return arr[index];
        }

        /// <summary>
        /// Waits on a pool thread until the round ends and the picking loop has set its last
        /// student, then sends the answer with that student's id as AnswerResult. The try block
        /// only covers queuing the delegate, not the work inside it.
        /// </summary>
        void SaveRandomCallData()
        {
            try
            {
                var action = new Action(() =>
                {
                    // Spins without sleeping until the timer callback or Dispose sets
                    // _isCancelRandom.
                    while (true)
                    {
                        if (_isCancelRandom)
                        {
                            break;
                        }
                    }
                    _spin.AsyncWaitHandle.WaitOne();
                    var currentAnswersCollection = new AnswersCollection();
                    currentAnswersCollection.QuestionType = QuestionType;
                    // SumStudents is the class size as text, e.g. "32". BeginTime,
                    // CaptureImagePath and QuestionType come from the static session values below.
                    currentAnswersCollection.SumStudents = StudentList.Count.ToString();
                    currentAnswersCollection.BeginTime = BeginTime;                                       
                    currentAnswersCollection.EndTime = DateTime.Now.ToLocalTime().ToString();
                    currentAnswersCollection.CaptureImagePath = CaptureImagePath;
                    currentAnswersCollection.AnswerResult = CurrentStudent.StudentId.ToString();
                    var currentSaveJsonData = JsonConvert.SerializeObject(currentAnswersCollection);//序列化

                    AppService.Instance.SaveAnswerData(currentSaveJsonData);
                });
                action.BeginInvoke(null, null);

            }
            catch (Exception ex)
            {
                Console.WriteLine("保存点名数据异常---" + ex);
                // Logs, then rethrows so that the caller sees a failure to queue the task.
                throw;
            }

        }




        /// <summary>
        /// Raised once per picking loop, on its pool thread, with the final student; handlers must
        /// marshal to the UI thread themselves.
        /// </summary>
        public event Action<Student> CurrentStudentChanged;
        /// <summary>
        /// Exceptions thrown by handlers are swallowed here and never reach the picking task.
        /// </summary>
        protected virtual void OnCurrentStudentChanged(Student student)
        {
            try
            {
                if (CurrentStudentChanged != null)
                {
                    CurrentStudentChanged(student);
                }
            }
            catch (Exception)
            {

            }
        }


        #endregion

        /// <summary>
        /// 随机点名vm.
        /// </summary>
        public static RandomCallViewModel Instance
        {
            // Created on first read, without locking. After the field is cleared, the next read
            // gives a new model with its round flags reset.
            get
            {
                if (_randomCallViewModel == null)
                {
                    _randomCallViewModel = new RandomCallViewModel();
                }
                return _randomCallViewModel;
            }
        }
        /// <summary>
        /// 当前学生.
        /// </summary>
        public Student CurrentStudent
        {
            get
            {
                return _currentStudent;
            }
            // Null throws ArgumentNullException. A value with the same StudentId as the current
            // one is ignored, so no PropertyChanged fires and the first object with that id stays
            // stored.
            set
            {
                if (value == null) { throw new ArgumentNullException("value"); }
                if (_currentStudent != null && _currentStudent.StudentId == value.StudentId)
                {
                    return;
                }
                _currentStudent = value;
                this.RaisePropertyChanged("CurrentStudent");
            }
        }
        /// <summary>
        /// 随机点名正在进行中.
        /// </summary>
        public bool IsRandomming
        {
            get
            {
                return _isRandomming;
            }

            set
            {
                if (_isRandomming == value) { return; }
                _isRandomming = value;
                this.RaisePropertyChanged("IsRandomming");
            }
        }

        /// <summary>
        /// Set to true by the round timer, together with IsRandomming becoming false.
        /// </summary>
        public bool IsRandomCompleted
        {
            get { return _isRandomCompleted; }
            set
            {
                if (_isRandomCompleted == value) { return; }
                _isRandomCompleted = value;
                this.RaisePropertyChanged("IsRandomCompleted");
            }
        }
        /// <summary>
        /// 老师已评价.
        /// </summary>
        public bool IsEvaluated
        {
            get { return _isEvaluated; }

            set
            {
                if (_isEvaluated == value) { return; }
                _isEvaluated = value;
                this.RaisePropertyChanged("IsEvaluated");
            }
        }
        /// <summary>
        /// 学生列表.
        /// </summary>
        public static List<Student> StudentList { get; set; }
        /// <summary>
        /// 主进程Id
        /// </summary>
        public static int MainProcessId { get; internal set; }
        /// <summary>
        /// 姓名字体大小
        /// </summary>
        public double FontSize
        {
            get { return _fontSize; }
            // A negative value throws ArgumentOutOfRangeException; 0 is accepted; an equal value
            // raises no notification.
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("FontSize");
                }
                if (_fontSize != value)
                {
                    _fontSize = value;
                    RaisePropertyChanged("FontSize");
                }
            }
        }
        /// <summary>
        /// Color text changed by the round timer when the round completes; it notifies only on
        /// change.
        /// </summary>
        public string ForgroundColor
        {
            get { return _forgroundColor; }
            set
            {
                if (_forgroundColor != value)
                {
                    _forgroundColor = value;
                    RaisePropertyChanged("ForgroundColor");
                }
            }
        }


        #region 命令
        public ICommand RandomStartCommand
        {
            get
            {
                // Each get returns a new command. The _timer null check stops a second click from
                // starting another picking loop and save, and another 3000 ms timer, in a round.
                return new RelayCommand(() =>
                {
                    if (_timer == null)
                    {
                        // RandomStudents runs first so that _spin is assigned before the saving
                        // task can wait on it.
                        RandomStudents();
                        SaveRandomCallData();
                        // Due after 3000 ms with period 0, so it fires once, on a pool thread. The
                        // callback stops the loop and the saving task, disposes the timer, flips
                        // the round flags and clears _timer so that a later start can run.
                        _timer = new System.Threading.Timer((callback) =>
                        {
                            _isCancelRandom = true;
                            _timer.Dispose();
                            IsRandomCompleted = true;
                            IsRandomming = false;
                            ForgroundColor = "#333333";
                            _timer = null;
                        }, null, 3000, default(int));
                    }
                });
            }
        }
        public ICommand EvaluateCommand
        {
            get
            {
                // IsEvaluated is set before closing because MainWindow1's Closing handler, run
                // synchronously inside CloseMainWindow, shows GreatWindow only when it is true.
                // The singleton is still set during that handler, so its Dispose call reaches this
                // same model.
                return new RelayCommand(() =>
                {
                    IsEvaluated = true;
                    try
                    {
                        MainWindowViewModel.Instance.CloseMainWindow();                        
                    }
                    catch (Exception ex)
                    {
                        Logger.Log.Error("随机点名.点赞后异常.", ex);
                    }
                    _randomCallViewModel = null;
                });
            }
        }
        /// <summary>
        /// Clears the singleton and disposes any pending timer; a round still running ends, as
        /// the timer would have ended it.
        /// </summary>
        public void Dispose()
        {
            IsEvaluated = true;
            _isCancelRandom = true;
			_randomCallViewModel = null;
            // The ?. covers a round that never started or a timer that has already cleared itself.
            _timer?.Dispose();
        }
        #endregion

        /// <summary>
        /// Static session context read when saving answers. Being static, it survives clearing of
        /// the singleton.
        /// </summary>
        internal static string ClassId { get; set; }

        internal static string ClassName { get; set; }

        internal static string TeacherId { get; set; }

        internal static string TeacherName { get; set; }

        internal static string subject_id { get; set; }

        internal static string subject { get; set; }

        internal static string grade_level_id { get; set; }

        internal static string grade_level { get; set; }

        internal static string UserDir { get; set; }

        internal static string CaptureImagePath { get; set; }

        internal static string QuestionType { get; set; }

        internal static string BeginTime { get; set; }

        internal static string EndTime { get; set; }

        internal void SaveBehavior()
        {
            if (CurrentStudent != null && CurrentStudent.StudentId != -1)
            {
                var beginTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                //写用户行为
                RecordInClassModel model = new RecordInClassModel();
                model.classId = ClassId;
                model.className = ClassName;
                model.actionType = ActionType.RandomCall;//点名
                model.interactId = _ricID;
                model.sCreateTime = beginTime;
                model.subjectId = Convert.ToInt32(subject_id);
                model.subjectName = subject;
                model.sCreator = Convert.ToInt32(TeacherId);
                model.sCreatorName = TeacherName;
                model.gradeLevel = grade_level;
                model.gradeLevelId = Convert.ToInt32(grade_level_id);
               
            }
        }
        
        [TryCatchAttribute]
        Interactionrecord[] GetInteractionRecords()
        {
            var list = new List<Interactionrecord>();
            if (CurrentStudent == null) return null;
            list.Add(new Interactionrecord()
            {
                evaluate = CurrentStudent.Evaluation,
                userId = Convert.ToInt32(CurrentStudent.StudentId),
                userName = CurrentStudent.StudentName,
                interactId = _ricID
            });
            return list.ToArray();
        }

        /// <summary>
        /// Expects Instance to have been created; with a null field, the Dispose call throws
        /// NullReferenceException.
        /// </summary>
        public static void DisposeVM()
        {
            _randomCallViewModel.Dispose();
            _randomCallViewModel = null;
        }
    }
}
