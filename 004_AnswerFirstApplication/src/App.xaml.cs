/*
 * Bootstraps the process. A named mutex keeps a second instance from running. OnStartup parses a
 * single JSON command-line argument into StartParameter and copies its fields into the shared
 * AnswerFirstViewModel; any other argument count, or a parse failure, exits at once. On exit it
 * signals that the race is off, through the remote-control client when the plugin loaded and by an
 * HTTP post otherwise.
 */
using System;
using System.Text;
using System.Threading;
using System.Windows;
using AnswerFirst.Application.Model;
using AnswerFirst.Application.ViewModel;
using Newtonsoft.Json;

namespace AnswerFirst.Application
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Shared through App by other code, such as ReStartCommand and MainWindow's IPC handler.
        /// </summary>
        public static AnswerFirstViewModel AnswerFirstViewModel { get; } = new AnswerFirstViewModel();
        public static AnswerFirstStartViewModel AnswerFirstStartViewModel { get; } = new AnswerFirstStartViewModel();
        /// <summary>
        /// Held in a static field so the owned mutex stays referenced for the life of the process.
        /// </summary>
        static Mutex SingleInstanceMutex;

        public App()
        {
            DispatcherUnhandledException += App_DispatcherUnhandledException;
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Only logs; e.Handled stays false, so WPF's default unhandled-exception handling
            // still follows.
            Log.Logger?.Error("Handled By DispatcherUnhandledException:", e.Exception);
        }

        public bool CheckSingleInstance()
        {
            bool createdNew;
            // With initiallyOwned true, createdNew comes back false when a mutex named AnswerFirst
            // already exists, meaning another instance is running.
            SingleInstanceMutex = new Mutex(true, @"AnswerFirst", out createdNew);
            if (!createdNew)
            {
                return false;
            }
            return true;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            if (!CheckSingleInstance())
            {
                Environment.Exit(0);
                return;
            }
            // Exactly one argument, the whole serialized StartParameter object, is accepted; zero
            // or two arguments exit without showing any window.
            if (e.Args.Length == 1)
            {
                try
                {
                    base.OnStartup(e);
                    var start = JsonConvert.DeserializeObject<StartParameter>(e.Args[0]);
                    AnswerFirstViewModel.StudentList = start.students;
                    AnswerFirstViewModel.MainProcessId = start.MainProcessId;
                    AnswerFirstViewModel.ClassId = start.classId;
                    AnswerFirstViewModel.ClassName = start.className;
                    AnswerFirstViewModel.UserDir = start.UserDir;
                    AnswerFirstViewModel.grade_level = start.grade_level;
                    AnswerFirstViewModel.grade_level_id = start.grade_level_id;
                    AnswerFirstViewModel.subject = start.subject;
                    AnswerFirstViewModel.subject_id = start.subject_id;
                    AnswerFirstViewModel.TeacherId = start.TeacherId;
                    AnswerFirstViewModel.TeacherName = start.TeacherName;
                    // Must be set before AnswerFirstClientLoader is first used, because the loader
                    // derives its Id from this value only once.
                    AnswerFirstViewModel.RemoteParameter = start.RemoteParameter;
                }
                catch (Exception)
                {
                    Log.Logger.Error(string.Format("传入参数{0}不正确.", e.Args[0]));
                    Environment.Exit(0);
                }
            }
            else
            {
                Environment.Exit(0);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // This may be the first use of Instance, in which case the plugin is loaded during
            // shutdown.
            if (AnswerFirstClientLoader.Instance.AnswerFirstClient==null)
            {
                HttpClient.Post("/classroomControl", new Model.AnswerFirst()
                {
                    type = "Race",
                    on = false
                }, Encoding.UTF8);
            }
            else
            {
                AnswerFirstClientLoader.Instance.AnswerFirstClient?.CloseToNode();
            }
            base.OnExit(e);
        }
    }
}
