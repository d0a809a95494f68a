/*
 * Exported as the menu entry for the answer-first tool. A click records the action when the tool
 * is switched on, then passes the state to StartExe for an external executable. The GetParameter
 * override builds a JSON start payload from the local class-info endpoint, the current user, the
 * current class and config, then quotes it for a command line. While the tool runs, its process id
 * is registered. On exit the process is disposed, the menu button is deselected and the
 * registration is removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using StateManager.Interface.Model;
using TeldaRia.App.AnswerFirst.Model;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model.User;
using TeldaRia.Core.Interface.ViewModel;
using MenuInfo = StateManager.Interface.Model.MenuInfo;

namespace TeldaRia.App.AnswerFirst
{
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "AnswerFirst")]
    public class MenuViewModel : MenuViewBase, IMenuViewModel
    {
        public void MenuClick(MenuState state, params object[] parameters)
        {
            // Only switching on records the usage action; StartExe receives the state in both
            // cases, so switching off still goes through it.
            if (state == MenuState.On)
            {
                UploadAction("抢答");
            }

            string exePath = Path.Combine(GlobalVariant.Root, @"Plugins\Menus\AnswerFirst\AnswerFirst.Application.exe");
            StartExe(exePath, state);
        }
        private string GetStudentsJson()
        {
            // This call has no error handling of its own, so an unreachable local service surfaces
            // here as an exception.
            string studentsStr = HttpClient.Get("/classInfo", Encoding.UTF8);
            ClassData data = JsonConvert.DeserializeObject<ClassData>(studentsStr);
            StartParameter startParameter = new StartParameter();
            startParameter.MainProcessId = GlobalVariant.GetValue<int>(GlobalObjDefine.MainProcessId);
            startParameter.userDir = GlobalVariant.UserDir;
            app_user user = GlobalVariant.GetUser();
            startParameter.teacherId = user.id;
            startParameter.teacherName = user.name;
            startParameter.classId = GlobalVariant.CurrentClass.class_id;
            startParameter.className = GlobalVariant.CurrentClass.class_name;
            startParameter.grade_level = user.grade_level;
            startParameter.grade_level_id = user.grade_level_id;
            startParameter.subject_id = user.subject_id;
            startParameter.subject = user.subject;
            startParameter.skin = ConfigAppSettingsHelper.GetInstance().GetStringValue("skin", "default");
            List<StudentParameter> sps = new List<StudentParameter>();
            // A null result, for example a response body of null, or an empty array leaves the
            // student list empty rather than failing.
            if (data != null && data.students.Length > 0)
            {
                foreach (Student item in data.students)
                {
                    sps.Add(new StudentParameter()
                    {
                        StudentId = Convert.ToInt32(item.uid),
                        StudentName = item.uname
                    });
                }
            }
            startParameter.students = sps;
            // The remote parameter is read once and then cleared, so a later launch without a new
            // value sends an empty string instead of the old one.
            startParameter.RemoteParameter = GlobalVariant.GetValue<string>("AnswerFirstParameter");
            GlobalVariant.SetValue("AnswerFirstParameter",string.Empty);
            return JsonConvert.SerializeObject(startParameter);
        }

        protected override string AppKey
        {
            get
            {
                return "AnswerFirst";
            }
        }

        protected override string GetParameter()
        {
            string json = GetStudentsJson();
            return @"""" + json.Replace("'", "\\u0027").Replace(@"""", @"'") + @"""";
        }

        protected override void ProcessStarted()
        {
            if (CurrentProcess != null)
            {
                // The id is kept under AppKey until ActionAfterProcessExited removes it.
                GlobalVariant.SetRunningProcess(AppKey, CurrentProcess.Id);
            }
        }

        protected override void ActionAfterProcessExited()
        {
            if (CurrentProcess != null) CurrentProcess.Dispose();
            CurrentProcess = null;
            // Deselects the menu button so its state matches a tool that has closed, including one
            // closed from its own window.
            ButtonStateManager.Instance.StateManager.Value.ChangeState(new MenuInfo() { Key = AppKey, SyncInfo = new StateManager.Interface.Model.SyncInfo() { Selected = false } });
            GlobalVariant.RemoveRunningProcess(AppKey);
        }
    }
}
