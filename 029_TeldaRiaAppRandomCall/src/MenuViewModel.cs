/*
 * Launches the roll-call executable from a menu toggle and builds its JSON start parameter from
 * the local class-info endpoint, the current user and class, and a one-shot remote parameter.
 * MenuClick hands off to the base class's StartExe, which uses GetParameter, ProcessStarted and
 * ActionAfterProcessExited. The running process id is recorded under AppKey while the process
 * runs. On exit, the process id is removed and the menu button is set back to unselected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Text;
using TeldaRia.App.RandomCall.Model;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Constant;
using TeldaRia.Core.Interface.ViewModel;
using TeldaRia.Core.Interface.Model;

namespace TeldaRia.App.RandomCall
{
    [Export(typeof(IMenuViewModel))]
    [ExportMetadata("Name", "RandomCall")]
    public class MenuViewModel : MenuViewBase, IMenuViewModel
    {
        protected override string AppKey { get { return "RandomCall"; } }

        public void MenuClick(MenuState state, params object[] parameters)
        {
            string exePath = Path.Combine(GlobalVariant.Root, "Plugins", "Menus", "RandomCall", "RandomCall.Application.exe");
            StartExe(exePath, state);
            // The action is uploaded only when the menu is switched on, not when it is switched
            // off.
            if (state == MenuState.On)
            {
                UploadAction("点名");
            }
        }

        
        private string GetStudentsJson()
        {
            // Fetches the class roster synchronously; a null result leaves the student list empty.
            ClassData theClassData = Newtonsoft.Json.JsonConvert.DeserializeObject<ClassData>(HttpClient.Get("/classInfo", Encoding.UTF8));

            StartParameter sp = new StartParameter();
            sp.MainProcessId = GlobalVariant.GetValue<int>(GlobalObjDefine.MainProcessId);
            sp.userDir = GlobalVariant.UserDir;
            var user = GlobalVariant.GetUser();
            sp.teacherId = user.id;
            sp.teacherName = user.name;
            sp.classId = GlobalVariant.CurrentClass.class_id;
            sp.className = GlobalVariant.CurrentClass.class_name;
            sp.grade_level = user.grade_level;
            sp.grade_level_id = user.grade_level_id;
            sp.subject_id = user.subject_id;
            sp.subject = user.subject;
            List<StudentParameter> list = new List<StudentParameter>();
            // Each uid must be a numeric string, because Convert.ToInt32 throws on anything else.
            if (theClassData != null && theClassData.students.Length > 0)
            {
                foreach (var s in theClassData.students)
                {
                    list.Add(new StudentParameter()
                    {
                        StudentId = Convert.ToInt32(s.uid),
                        StudentName = s.uname,
                    });
                }
            }
            sp.students = list;
            sp.RemoteParameter = GlobalVariant.GetValue<string>("RandomCallParameter");
            sp.skin = ConfigAppSettingsHelper.GetInstance().GetStringValue("skin", "default");
            // The remote parameter is cleared right after being read, so it is passed to one
            // launch only.
            GlobalVariant.SetValue("RandomCallParameter", string.Empty);

            return Newtonsoft.Json.JsonConvert.SerializeObject(sp);


        }

        protected override string GetParameter()
        {
            string json = GetStudentsJson();
            return "\"" + json.Replace("'", "\\u0027").Replace("\"", "'") + "\"";
        }

        protected override void ProcessStarted()
        {
            // The id is recorded only if a process was actually started.
            if (CurrentProcess != null)
            {
                GlobalVariant.SetRunningProcess(AppKey, CurrentProcess.Id);
            }
        }

        protected override void ActionAfterProcessExited()
        {
            // Disposes and clears the process, resets the button to unselected, then removes the
            // running-process record.
            if (CurrentProcess != null) CurrentProcess.Dispose();
            CurrentProcess = null;
            StateManager.Interface.Model.MenuInfo mi = new StateManager.Interface.Model.MenuInfo()
            {
                Key = this.AppKey,
                SyncInfo = new StateManager.Interface.Model.SyncInfo() { Selected = false }
            };
            TeldaRia.Core.Common.ButtonStateManager.Instance.StateManager.Value.ChangeState(mi);
            GlobalVariant.RemoveRunningProcess(AppKey);
        }
    }
}
