using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using Newtonsoft.Json;
using RandomCall.Application.Model;
using RandomCall.Application.ViewModel;

namespace RandomCall.Application
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Held for the life of the process, so a second copy finds the name taken.
        /// </summary>
        private static Mutex SingleInstanceMutex;

        public App()
        {
            DispatcherUnhandledException += (s, e) => Log.Logger.Error("Handled By DispatcherUnhandledException:", e.Exception);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            bool createdNew;
            SingleInstanceMutex = new Mutex(true, "RandomCall", out createdNew);
            // One argument, 029's start parameter; anything else exits.
            if (!createdNew || e.Args.Length != 1)
            {
                Environment.Exit(0);
                return;
            }
            try
            {
                RandomCallViewModel.Start(e.Args[0]);
            }
            catch (Exception ex)
            {
                Log.Logger.Error(string.Format("传入参数{0}不正确.", e.Args[0]), ex);
                Environment.Exit(0);
                return;
            }
            base.OnStartup(e);
        }

        /// <summary>
        /// Keeps who has been picked for the next start and tells node the roll call is closed.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            RandomCallViewModel.Instance.SaveRandomRecord();
            RandomCallClientLoader.Instance.RandomCallClient?.CloseToNode();
            base.OnExit(e);
        }

        /// <summary>
        /// Refills the roster with the class as node has it now (/classInfo); keeps the roster when
        /// node can't be read or names nobody.
        /// </summary>
        internal static void GetStudentList(List<Student> students)
        {
            try
            {
                using (var wc = new WebClient { Encoding = Encoding.UTF8 })
                {
                    var data = JsonConvert.DeserializeObject<ClassData>(wc.DownloadString("http://localhost:7017/classInfo"));
                    if (students == null || data?.students == null || data.students.Length == 0) return;
                    students.Clear();
                    students.AddRange(data.students.Select(s => new Student { StudentId = Convert.ToInt32(s.uid), StudentName = s.uname, ClassId = RandomCallViewModel.ClassId }));
                }
            }
            catch (Exception ex)
            {
                Log.Logger.Error("读取班级学生时异常.", ex);
            }
        }
    }
}
