/*
 * Singleton view model that drives the random roll call. A start command cycles through
 * StudentList on a background delegate, showing each name for 50 ms, while a one-shot 3-second
 * timer sets a cancel flag. The loop then swaps in a pick that avoids students already called
 * until all have been, and it raises CurrentStudentChanged. The timer waits for that, then saves a
 * behaviour record and notifies the remote client. The pick history is loaded from and saved to a
 * per-class JSON file under UserDir. Static properties hold the class, teacher and subject context
 * used in paths and records.
 */
using Newtonsoft.Json;
using RandomCall.Application.Commands;
using RandomCall.Application.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model.UserBehavior;

namespace RandomCall.Application.ViewModel
{
    public partial class RandomCallViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field of Instance; Dispose clears it, so the next Instance access builds a fresh
        /// view model.
        /// </summary>
        private static RandomCallViewModel _randomCallViewModel;
        /// <summary>
        /// Students picked in the current round; GetStudent excludes them and clears the list once
        /// everyone has been picked.
        /// </summary>
        private List<Student> _randomedStudents = new List<Student>(); 
        private Student _currentStudent;
        private double _fontSize;
        private bool _isRandomming;
        private bool _isRandomCompleted;
        /// <summary>
        /// Written by the timer callback and read by the spin loop on another thread; it ends the
        /// cycling and triggers the final pick, and InitState resets it.
        /// </summary>
        private bool _isCancelRandom;
        private bool _isEvaluated;
        private Random _random = new Random();
        private string _forgroundColor;
        /// <summary>
        /// One-shot timer that ends the spin; null means no spin is pending, which
        /// RandomStartCommand uses to ignore repeated starts.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Result of the spin delegate's BeginInvoke; the timer callback waits on its handle before
        /// saving and reporting.
        /// </summary>
        private IAsyncResult _spin;
        /// <summary>
        /// Supplied by MEF from the Plugins folder during ComposeParts; the Lazy defers creating
        /// the service until SaveBehavior first reads Value.
        /// </summary>
        [Import(typeof(IRecordInClass))]
        private Lazy<IRecordInClass> recordService;

        /// <summary>
        /// Private, so instances come only through Instance; composition runs before InitState sets
        /// the starting display values.
        /// </summary>
        private RandomCallViewModel()
        {
            ComposeParts();
            InitState();
        }

        private void ComposeParts()
        {
            // The catalog covers the assemblies in a Plugins folder beside the executing assembly.
            DirectoryCatalog directoryCatalog = new DirectoryCatalog(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Plugins"));
            CompositionContainer compositionContainer = new CompositionContainer(new AggregateCatalog(directoryCatalog));

            // Satisfies the Import on recordService from the container's parts.
            AttributedModelServices.ComposeParts(compositionContainer, this);
        }

        private void RandomStudents()
        {
            Action randomAction = () =>
                {
                    // If StudentList is empty, the foreach does nothing and this loop repeats
                    // without sleeping until the flag is set; then the placeholder student is
                    // reported and no pick is made.
                    while (true)
                    {
                        foreach (var student in StudentList)
                        {
                            // Names of six or more characters drop to size 40 and shorter ones use
                            // 64; a 5-character name gives 64 and a 6-character name gives 40.
                            FontSize = (student.StudentName.Length >= 6) ? 40 : 64;
                            // The setter ignores a student whose id matches the one shown, so a
                            // one-student list notifies only once.
                            CurrentStudent = student;
                            Thread.Sleep(50);
                            // The flag is checked after each name has shown for 50 ms, so the
                            // final pick replaces the cycling name within one tick, on the last
                            // name of a pass too.
                            if (_isCancelRandom)
                            {
                                // GetStudent applies the no-repeat rule; the name that happened to
                                // be cycling is not itself the pick.
                                CurrentStudent = GetStudent();
                                break;
                            }
                        }

                        // Leaves the outer loop too; without it, leaving the foreach would just
                        // start another pass.
                        if (_isCancelRandom)
                        {
                            break;
                        }
                    }

                    // Raised on the worker thread after the final pick, so handlers that touch UI
                    // must marshal to their dispatcher.
                    OnCurrentStudentChanged(CurrentStudent);
                };

            // The result is kept so the timer can wait for this loop to finish.
            _spin = randomAction.BeginInvoke(null, null);
        }

        private void LoadRandomedStudents()
        {
            // The record lives at UserDir/classes/ClassId/randomcallrecord.json, the same path
            // that SaveRandomRecord writes.
            string recordPath = Path.Combine(UserDir, "classes", ClassId, "randomcallrecord.json");

            // Reads only while the in-memory history is empty, so the file seeds a session and
            // does not overwrite picks made since.
            if (_randomedStudents.Count > 0 || !File.Exists(recordPath))
            {
                return;
            }

            // A read or parse failure is logged, and the history keeps its current contents.
            try
            {
                using (StreamReader reader = File.OpenText(recordPath))
                {
                    string json = reader.ReadToEnd();
                    _randomedStudents = JsonConvert.DeserializeObject<List<Student>>(json);
                }
            }
            catch (Exception ex)
            {
                Log.Logger.Error("读取点名记录文件:" + recordPath + "时异常.", ex);
            }   
        }
        private Student GetStudent()
        {
           LoadRandomedStudents();

            // Set difference by StudentId through StudentComparer; for example, 30 students with
            // 12 recorded leave 18 candidates.
            var unpickedStudents = StudentList.Except(_randomedStudents, new StudentComparer());
            Student student = null;
            // Once everyone has been picked, a new round starts: any student may be chosen and the
            // history is cleared before this pick is added, so it becomes the round's first entry.
            if (unpickedStudents != null && unpickedStudents.Count() == 0)
            {
                student = StudentList[GetRandomIndex(StudentList.Count)];
                _randomedStudents.Clear();
            }
            else
            {
                // Except is lazy, so Count and ElementAt each evaluate it again against the
                // current history.
                student = unpickedStudents.ElementAt(GetRandomIndex(unpickedStudents.Count()));
            }

            // Added in memory only; SaveRandomRecord writes the list to disk.
            _randomedStudents.Add(student);

            return student;
        }

        private int GetRandomIndex(int length)
        {
            // Next(length) yields 0 through length-1, for example 0 to 29 for 30 students.
            return _random.Next(length);
        }

        #region Properties

        /// <summary>
        /// Static and read directly by the spin loop and GetStudent; changing the list during a
        /// spin makes the running foreach throw.
        /// </summary>
        public static List<Student> StudentList { get; set; }

        public static int MainProcessId { get; internal set; }

        /// <summary>
        /// Static class context used in file paths and behaviour records; SaveBehavior converts
        /// TeacherId, subject_id and grade_level_id to integers.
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

        internal static string RemoteParameter { get; set; }

        public Student CurrentStudent
        {
            get { return _currentStudent; }
            set
            {
                // Null is rejected, so InitState seeds a placeholder Student instead of clearing
                // the value.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // Changes are detected by StudentId, so a different object with the same id is
                // ignored, including a final pick equal to the name already shown.
                if (_currentStudent != null && _currentStudent.StudentId == value.StudentId)
                {
                    return;
                }

                _currentStudent = value;
                RaisePropertyChanged("CurrentStudent");
            }
        }

        public event Action<Student> CurrentStudentChanged;
        /// <summary>
        /// Handler exceptions are swallowed, so a failing subscriber does not fault the spin
        /// delegate, but it does stop later handlers in the list.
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

        public double FontSize
        {
            get { return _fontSize; }
            set
            {
                // Negative sizes throw, and an unchanged value raises no notification.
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

        public string ForgroundColor
        {
            get
            {
                return _forgroundColor;
            }
            set
            {
                if (_forgroundColor != value)
                {
                    _forgroundColor = value;
                    RaisePropertyChanged("ForgroundColor");
                }
            }
        }

        public static RandomCallViewModel Instance
        {
            get
            {
                // Created on first access without locking; after Dispose clears the field, the
                // next access composes and initialises a new instance.
                if (_randomCallViewModel == null)
                {
                    _randomCallViewModel = new RandomCallViewModel();
                }

                return _randomCallViewModel;
            }
        }

        public bool IsRandomming
        {
            get { return _isRandomming; }
            set
            {
                if (_isRandomming == value)
                {
                    return;
                }

                _isRandomming = value;
                RaisePropertyChanged("IsRandomming");
            }
        }

        public bool IsRandomCompleted
        {
            get { return _isRandomCompleted; }
            set
            {
                if (_isRandomCompleted == value)
                {
                    return;
                }

                _isRandomCompleted = value;
                RaisePropertyChanged("IsRandomCompleted");
            }
        }

        /// <summary>
        /// Set on each start command; InitState does not reset it.
        /// </summary>
        public bool IsRandomStart { get; private set; }

        public bool IsEvaluated
        {
            get { return _isEvaluated; }
            set
            {
                if (_isEvaluated == value)
                {
                    return;
                }
                _isEvaluated = value;
                RaisePropertyChanged("IsEvaluated");
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each get returns a new RelayCommand over the same fields, so the timer guard is shared
        /// even though the command objects differ.
        /// </summary>
        public ICommand RandomStartCommand
        {
            get
            {
                return new RelayCommand(parameter =>
                    {
                        this.IsRandomStart = true;
                        // A null or empty parameter forwards the start to the remote client, and a
                        // non-empty one skips that call.
                        if (string.IsNullOrEmpty(parameter == null ? null : parameter.ToString()))
                        {
                            RandomCallClientLoader.Instance.RandomCallClient?.RandomSelectToNode();
                        }
                        // Only one spin and one timer exist at a time, so a repeated start
                        // neither shortens the 3-second spin nor picks a second student.
                        if (_timer == null)
                        {
                            RandomStudents();
                            // Fires once on a pool thread after 3000 ms; a period of 0 means it
                            // does not repeat.
                            _timer = new Timer((callback) =>
                                {
                                    _isCancelRandom = true;
                                    _timer.Dispose();
                                    IsRandomCompleted = true;
                                    IsRandomming = false;
                                    // Replaces the cycling colour set in InitState to mark the
                                    // final name.
                                    ForgroundColor = "#333333";
                                    _timer = null;
                                    // Waits for the spin loop to apply the final pick before
                                    // CurrentStudent is saved and reported.
                                    _spin.AsyncWaitHandle.WaitOne();
                                    SaveBehavior();
                                    // CurrentStudent is final here because of the wait above.
                                    RandomCallClientLoader.Instance.RandomCallClient?.RandomSelectCompletedToNode(CurrentStudent.StudentName, CurrentStudent.StudentId.ToString());
                                }, null, 3000, 0);
                        }
                    });
            }
        }

        public ICommand EvaluateCommand
        {
            get
            {
                return new RelayCommand(parameter =>
                    {
                        // Allows one evaluation per pick; InitState clears IsEvaluated when the
                        // roll call restarts.
                        if (this.IsEvaluated)
                        {
                            return;
                        }
                        this.IsEvaluated = true;
                        try
                        {
                            MainWindowViewModel.Instance.OnGreatView();
                            if (string.IsNullOrEmpty(parameter == null ? null : parameter.ToString()))
                            {
                                // Sends a fixed score of 100, and only for a null or empty
                                // parameter.
                                RandomCallClientLoader.Instance.RandomCallClient?.EvaluateToNode(CurrentStudent.StudentId.ToString(), CurrentStudent.StudentName, 100);
                            }
                        }
                        catch(Exception ex)
                        {
                            // Failures from the view or the client call are logged, and
                            // IsEvaluated stays true.
                            Log.Logger.Error("随机点名.点赞后异常.", ex);
                        }
                    });
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Resets display state and flags for a new round; it leaves _randomedStudents alone, so
        /// the no-repeat history carries over.
        /// </summary>
        private void InitState()
        {
            this.IsRandomming = true;
            this.IsRandomCompleted = false;
            this.IsEvaluated = false;
            this.FontSize = 64;
            this.ForgroundColor = "#a17415";
            // A placeholder with id -1 keeps CurrentStudent non-null and lets any student with
            // another id register as a change.
            this.CurrentStudent = new Student();
            this._isCancelRandom = false;
        }

        #endregion

        #region ICommand
        public ICommand ReStartRandomCommand
        {
            get
            {
                return new RelayCommand(parameter=>
                {
                    App.GetStudentList(StudentList);
                    // Clears _isCancelRandom so the next spin runs its full 3 seconds; otherwise
                    // the new loop would stop after its first name.
                    InitState();
                    // If a previous timer is still pending, this start only resets state and does
                    // not spin again.
                    RandomStartCommand.Execute(parameter);
                });
            }
        }

        #endregion

        /// <summary>
        /// Disposes a pending timer and drops the singleton and the history; because the history is
        /// cleared, a later SaveRandomRecord writes nothing.
        /// </summary>
        public void Dispose()
        {
            _randomCallViewModel = null;
            if (_timer != null)
            {
                _timer.Dispose();
            }
            _randomedStudents.Clear();
        }

        public void SaveRandomRecord()
        {
            // An empty history is not written, so an existing record file stays as it was.
            if (_randomedStudents.Count == 0)
            {
                return;
            }

            string json = JsonConvert.SerializeObject(_randomedStudents);
            string classPath = Path.Combine(UserDir,"classes", ClassId);
            // A failed directory creation is only logged; the write below then fails and is logged
            // as well.
            if (!Directory.Exists(classPath))
            {
                try
                {
                    Directory.CreateDirectory(classPath);
                }
                catch (Exception ex)
                {
                    Log.Logger.Error("创建目录:" + classPath + "时异常.", ex);
                }
            }

            string recordPath = Path.Combine(classPath, "randomcallrecord.json");
            try
            {
                // CreateText replaces any existing file with the full current history.
                using (StreamWriter writer = File.CreateText(recordPath))
                {
                    writer.Write(json);
                }
            }
            catch (Exception ex)
            {
                Log.Logger.Error("保存点名记录文件:" + recordPath + "时异常.", ex);
            }  
        }

        internal void SaveBehavior()
        {
            // Skips the placeholder id -1, so a spin over an empty list saves nothing.
            if (CurrentStudent !=null&&CurrentStudent.StudentId!=-1)
            {
                // One new id ties the class record to its interaction record.
                string interactId = Guid.NewGuid().ToString("N");
                RecordInClassModel recordInClass = new RecordInClassModel
                {
                    classId = ClassId
                    , className = ClassName
                    , actionType = ActionType.RandomName
                    , interactId = interactId
                    , interactionRecords = GetInteractionRecords(interactId)
                    , sCreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    , subjectId = Convert.ToInt32(subject_id)
                    , subjectName = subject
                    , sCreator = Convert.ToInt32(TeacherId)
                    , sCreatorName = TeacherName
                    , gradeLevel = grade_level
                    , gradeLevelId = Convert.ToInt32(grade_level_id)
                };

                // Writes under UserDir/RecordInClass and is skipped when recordService is null;
                // reading Value creates the plugin part on first use.
                recordService?.Value.Save2File(recordInClass, Path.Combine(UserDir, "RecordInClass"));
            }
        }

        /// <summary>
        /// Builds a one-element array for the current student that shares interactId with the class
        /// record, or returns null when there is no current student.
        /// </summary>
        [TeldaRia.Core.Common.AOPAttributes.TryCatchAttribute]
        private TeldaRia.Core.Interface.Model.UserBehavior.Interactionrecord[] GetInteractionRecords(string ricId)
        {
            List<TeldaRia.Core.Interface.Model.UserBehavior.Interactionrecord> list = new List<TeldaRia.Core.Interface.Model.UserBehavior.Interactionrecord>();
            if (CurrentStudent==null)
            {
                return null;
            }
            list.Add(new TeldaRia.Core.Interface.Model.UserBehavior.Interactionrecord
            {
                evaluate = CurrentStudent.Evaluation
                ,
                userId = CurrentStudent.StudentId
                ,
                userName = CurrentStudent.StudentName
                ,
                interactId = ricId
            });
            return list.ToArray();
        }
    }
}
