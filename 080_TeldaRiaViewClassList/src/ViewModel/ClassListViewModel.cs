/*
 * View model behind the class list: it loads the teacher's classes, opens the interactive
 * classroom for the chosen class and loads that class's students and groups. Each public "Async"
 * method starts its request on a background task and reports back only through its completion
 * event, so callers subscribe before calling. CurrentClassInfo is the shared state: setting it
 * caches the class in GlobalVariant, and both AttendClassAsync and GetStudentListAsync do nothing
 * while it is null. The student load writes class.json and group.json under
 * UserDir/classes/{classId}, and GetDefaultClassId later picks the class whose class.json was
 * written most recently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TeldaRia.Core.Common;
using TeldaRia.View.ClassList.Model;
using TeldaRia.Core.Rest;
using TeldaRia.Core.Services;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using System.IO;
using TeldaRia.Core.Interface.Tool;
using log4net;
using GroupService.Interface;
using GroupService.Interface.Model.Download;

namespace TeldaRia.View.ClassList.ViewModel
{
    /// <summary>
    /// 班级列表的VM
    /// </summary>
    public class ClassListViewModel
    {
        private ClassInfo _currentClassInfo;
        /// <summary>
        /// The setter reads value.class_id, so assigning null throws; GetStudentListAsync later
        /// replaces the cached GlobalVariant.CurrentClass with the copy read from the local store.
        /// </summary>
        public ClassInfo CurrentClassInfo
        {
            get
            {
                return _currentClassInfo;
            }
            set
            {
                _currentClassInfo = value;
                // 缓存当前班级
                GlobalVariant.CurrentClass = new Core.Interface.Model.ClassModel { class_id = _currentClassInfo.class_id, class_name = _currentClassInfo.class_name };
            }
        }
        /// <summary>
        /// These Lazy fields are MEF imports; the only composition call in this class is
        /// PartLoader.ComposeParts inside GetGroupingInfo.
        /// </summary>
        [Import(typeof(ILocalAddress))]
        private Lazy<ILocalAddress> _localAddress;

        /// <summary>
        /// The teacher id is sent with the class-list request and with the group query.
        /// </summary>
        public ClassListViewModel(string teacherId)
        {
            this._teacherId = teacherId;
        }

        private string _teacherId;


        [Import(typeof(IGroupQuery), AllowDefault = true)]
        private Lazy<IGroupQuery> _groupQuery;

        [Import(typeof(IGroupSave), AllowDefault = true)]
        private Lazy<IGroupSave> _groupSave;
        #region 互联课堂开启

        /// <summary>
        /// 开始异步开启当前班级的互联课堂
        /// </summary>
        public void AttendClassAsync()
        {
            // With no class selected this returns without raising ClassAttended.
            if (CurrentClassInfo == null)
                return;
            // The catch only covers starting the task; exceptions thrown inside OpenClass reach
            // the continuation instead.
            try
            {
                // 启动任务
                Task.Factory.StartNew(() =>
                {
                    OpenClass();
                }, TaskCreationOptions.PreferFairness).ContinueWith(t =>
                {
                    // A faulted task is only logged, so ClassAttended is not raised in that case.
                    if (t.IsFaulted)
                        Logger.Log.Error("TeldaRia.View.ClassList.ClassListViewModel.AttendClassAsync方法异常.", t.Exception.GetBaseException());
                });
            }catch(Exception)
            {

            }
        }

        /// <summary>
        /// 表示进入班级已经完成
        /// </summary>
        public event Action<bool> ClassAttended;

        /// <summary>
        /// Subscriber exceptions are swallowed so a failing handler cannot fault the background
        /// task that raises this event.
        /// </summary>
        protected virtual void OnClassAttended(bool isClassAttended)
        {
            try
            {
                if (ClassAttended != null)
                    ClassAttended(isClassAttended);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 开启班级开启警告
        /// </summary>
        public event Func<string, bool> OpenClassWarnning;

        /// <summary>
        /// 开启当前班级的互联课堂
        /// </summary>
        private void OpenClass(string compelFlag = null)
        {
            // When the server reports result == false, OpenClassWarnning receives its msg; a true
            // answer repeats the request with compelFlag "yes", and any other answer or no
            // subscriber raises ClassAttended(false). A null result, from a failed or thrown
            // request, falls into the else branch and raises ClassAttended(true).
            if (CurrentClassInfo != null)
            {

                OpenClass oc = new OpenClass() { classId = CurrentClassInfo.class_id };
                // 取有效IP
                oc.ipAddr = _localAddress.Value.GetValidIpAddress()[0] + ":" + GlobalVariant.Port.ToString();
                oc.userId = GlobalVariant.GetUser().id;
                ServerResult rslt = null;

                DateTime curTime = DateTime.Now;

                // The finish time is 45 minutes after the local time, so 10:00:00 becomes
                // "…10:45:00" in 24-hour format.
                curTime=curTime.AddMinutes(45);

                oc.finshClassTime = curTime.ToString("yyyy-MM-dd HH:mm:ss");
                // Null on the first attempt; the recursive retry passes "yes".
                oc.compelFlag = compelFlag;


                rslt = OpenClass(oc);
                if (rslt != null && !rslt.result)
                {
                    var openYes = OpenClassWarnning?.Invoke(rslt.msg);
                    if (openYes != null && openYes.Value)
                    {
                        // Each retry goes through the same check, so a second refusal asks the
                        // OpenClassWarnning handler again.
                        OpenClass("yes");
                    }
                    else
                    {
                        OnClassAttended(false);
                    }
                }
                else
                {
                    OnClassAttended(true);
                }
            }
            else
            {
                OnClassAttended(false);
            }
        }
       
        /// <summary>
        /// 开启班级
        /// </summary>
        private ServerResult OpenClass(OpenClass oc)
        {
            try
            {
                WebClient webClient = new WebClient();

                // POST with the five values from the OpenClass object as request parameters.
                WebRequest webRequest = WebRequest.Create("zalbenix_open", "appRequest", RestSharp.Method.POST);
                webRequest.AddWebParam("userId", oc.userId);
                webRequest.AddWebParam("classId", oc.classId);
                webRequest.AddWebParam("ipAddr", oc.ipAddr);
                
                webRequest.AddWebParam("finshClassTime", oc.finshClassTime);

                webRequest.AddWebParam("compelFlag", oc.compelFlag);

                WebResponse<ServerResult> response = webClient.Execute<ServerResult>(webRequest);

                // Returns the entity only when the call succeeded and produced one; every other
                // path, including exceptions, returns null.
                if (response.AccessSccuessed && response.Entity != null)
                    return response.Entity;
            }
            catch (Exception e)
            {
                Logger.Log.Error("开启互联课堂时异常.", e);
            }
            return null;
        }
        #endregion
        #region 获取班级列表

        /// <summary>
        /// 开始异步获取班级列表
        /// </summary>
        public void GetClassListAsync()
        {
            try
            {
                // 启动任务
                Task.Factory.StartNew(GetClassList, TaskCreationOptions.PreferFairness).ContinueWith(t =>
                  {
                      if (t.IsFaulted)
                          Logger.Log.Error("TeldaRia.View.ClassList.ClassListViewModel.GetClassListAsync方法异常.", t.Exception.GetBaseException());
                  });
            }catch(Exception)
            {

            }
            
        }
        
        /// <summary>
        /// 班级列表请求完成事件
        /// </summary>
        public event Action<ClassResult, Exception> GetClassListCompleted;

        /// <summary>
        /// 指示班级列表请求完成
        /// </summary>
        /// <param name="classResult">班级列表实体</param>
        /// <param name="e">异常</param>
        protected virtual void OnGetClassListCompleted(ClassResult classResult, Exception e = null)
        {
            // Handler exceptions are swallowed, so GetClassListCompleted is raised once on every
            // path of GetClassList.
            try
            {
                if (GetClassListCompleted != null)
                    GetClassListCompleted(classResult, e);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 获取班级列表
        /// </summary>
        private void GetClassList()
        {
            try
            {
                WebClient webClient = new WebClient();
                WebRequest webRequest = null;
                webRequest = WebRequest.Create("cl_getClassListByUserId", "appRequest",RestSharp.Method.POST);
                webRequest.AddWebParam("userId", _teacherId);
              
                WebResponse<ClassResult> response = webClient.Execute<ClassResult>(webRequest);
                // On success the entity is passed even if it is null; the exception argument is
                // then null.
                if (response.AccessSccuessed)
                    OnGetClassListCompleted(response.Entity);
                else
                {
                    // A non-successful response is reported with a new exception and a null
                    // result.
                    OnGetClassListCompleted(null, new Exception("获取班级列表失败.")); 
                }
            }
            catch (Exception e)
            {
                Logger.Log.Error("获取班级列表时异常.", e);
                OnGetClassListCompleted(null, e);
            }
        }
        #endregion
        #region 获取学生列表

        /// <summary>
        /// 获取学生列表请求完成事件
        /// </summary>
        public event Action<bool, string> GetStudentListCompleted;

        protected virtual void OnGetStudentListCompleted(bool sucess, string error = null)
        {
            try
            {
                if (GetStudentListCompleted != null)
                    GetStudentListCompleted(sucess, error);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取学生列表请求
        /// </summary>
        public void GetStudentListAsync()
        {
            // The class is read once so the background work keeps using it even if
            // CurrentClassInfo changes meanwhile.
            var classInfo = CurrentClassInfo;
            if (classInfo == null)
                return;
            try
            {
                // 启动任务
                Task.Factory.StartNew(() =>
                {
                    // 获取班级史情况
                    var classData = GetStuListByClassId(classInfo.class_id);

                    if (classData != null)
                    {
                        // The steps run in order and any exception stops the rest and is reported
                        // by the continuation as a failure; success is raised only after both
                        // files are written.
                        ResetUsers(classData, classInfo);

                        // 报存班级到文件
                        SaveClassToFile(classInfo, classData.data);

                        // 当前开课班级: 本地库中的该班级及其学生(答题器编号)
                        GlobalVariant.CurrentClass = GetLocalClass(classInfo, classData.data);

                        // A null group response gives a null classGroup, which makes
                        // SaveGroupToFile delete an older group.json.
                        ClassTransModel classGroup = GetGroupingInfo(classData.data, classInfo.class_id)?.classGroup;
                        
                        SaveGroupToFile(classGroup, classInfo.class_id);
                        
                        OnGetStudentListCompleted(true);
                    }
                    else
                    {
                        OnGetStudentListCompleted(false, "获取当前班级的学生列表失败");
                    }

                }).ContinueWith(t =>
                  {
                      // Because OnGetStudentListCompleted swallows handler errors, a throwing
                      // success handler cannot cause this second, failure notification.
                      if (t.IsFaulted)
                      {
                          Logger.Log.Error("TeldaRia.View.ClassList.ClassListViewModel.GetStudentListAsync方法异常.", t.Exception.GetBaseException());
                          OnGetStudentListCompleted(false, "获取当前班级的学生列表失败");
                      }
                  });
            }
            catch (Exception)
            {
            }
        }

        private void SaveClassToFile(ClassInfo current, StuInfo[] stus)
        {
            // The teacher fields come from the logged-in user, not from the class.
            var classEntity = new ClassEntityModel();

            var user = GlobalVariant.GetUser();
            classEntity.teacherId = user.id;
            classEntity.teacherName = user.name;
            classEntity.classId = current.class_id;
            classEntity.className = current.class_name;
            classEntity.students = stus;

            // 保存班级信息
            var save = new Model.ClassEntity();
            // The write time of this class.json is what GetLastAccessClassEntity uses to choose
            // the default class.
            save.Save(classEntity, Path.Combine(GlobalVariant.UserDir, "classes", current.class_id, "class.json"));
        }
        

        /// <summary>
        /// 本地库(t_class)中该ID的班级及其学生, 与班级管理读取的一样; 没有时先按服务器的ID存入班级和学生
        /// </summary>
        private Core.Interface.Model.ClassModel GetLocalClass(ClassInfo current, StuInfo[] stus)
        {
            // A class already in the local store is returned unchanged; otherwise its students are
            // inserted first, with student_num taken from the server user_id and an empty card_id,
            // and then the class.
            var service = ClassManageService.Instance;
            if (service.GetClassByID(current.class_id) == null)
            {
                // 答题器编号在班级管理中绑定, 存入的学生还没有答题器
                service.InsertStudents(stus.Select(s => new Core.Interface.Model.Student { student_num = s.user_id.ToString(), student_name = s.user_name, card_id = string.Empty, class_id = current.class_id }).ToList());
                service.InsertClass(new Core.Interface.Model.ClassModel { class_id = current.class_id, class_name = current.class_name });
            }
            // Reading back from the store makes the returned model and its studentList match what
            // class management reads.
            var local = service.GetClassByID(current.class_id);
            local.studentList = service.GetStudentsByClass(current.class_id);
            return local;
        }

        /// <summary>
        /// 获取最后访问的班级
        /// </summary>
        /// <returns></returns>
        public string GetDefaultClassId()
        {
            // Null when no saved class can be found.
            return GetLastAccessClassEntity()?.classId;
        }

        /// <summary>
        /// 获取最后访问的班级
        /// </summary>
        /// <returns></returns>
        private ClassEntityModel GetLastAccessClassEntity()
        {
            string classesPath = Path.Combine(GlobalVariant.UserDir, "classes");
            if (!Directory.Exists(classesPath))
                return null;
            var classFileList = new List<string>();
            try
            {
                // Errors while listing directories are swallowed, leaving the file list empty or
                // partial.
                var dirlist = Directory.GetDirectories(classesPath).ToList();
                dirlist.ForEach(dir =>
                        {
                            string classDir = Path.Combine(dir, "class.json");
                            if (File.Exists(classDir))
                            {
                                classFileList.Add(classDir);
                            }
                        });
            }
            catch (Exception)
            {
            }

            // Newest write time wins: with classes/A/class.json written at 09:00 and
            // classes/B/class.json at 10:00, B is chosen; with no files latestfile is null and is
            // still passed to GetClass.
            var latestfile = classFileList.OrderByDescending(d => File.GetLastWriteTime(d)).FirstOrDefault();

            ClassEntity classEntity = new ClassEntity();

            return classEntity.GetClass(latestfile);
        }
        /// <summary>
        /// 重置用户列表
        /// </summary>
        /// <param name="classData">班级列表信息</param>
        private void ResetUsers(ClassData classData, ClassInfo classInfo)
        {
            // 发送班级信息给node
            var resetmdel = new Core.Interface.Model.Reset();
            // Only className and each student's uid and uname carry data.
            resetmdel.error = "";
            resetmdel.result = "";
            resetmdel.classInfo = new Core.Interface.Model.Classinfo()
            {
                className = classInfo.class_name,
                students = classData.data.Select(stus => new Core.Interface.Model.Student()
                {
                    uid = stus.user_id.ToString(),
                    uname = stus.user_name
                }).ToArray()
            };

            // An empty reply counts as success; any other text is logged as the failure message,
            // and an exception here propagates to the calling task.
            string result = HttpClient.Post("/classroomControl/", resetmdel, Encoding.UTF8);
            if (string.IsNullOrEmpty(result))
            {
                Logger.Log.Info("成功将学生列表发送给Node服务");
            }
            else
            {
                Logger.Log.Error($"将学生列表发送给Node服务【失败】失败消息:{result}");
            }
        }

        /// <summary>
        /// 获取班级的学生列表
        /// </summary>
        /// <param name="classId">班级ID</param>
        /// <returns>学生列表</returns>
        private ClassData GetStuListByClassId(string classId)
        {
            try
            {
                WebClient webClient = new WebClient();
                WebRequest webRequest = null;
                // Returns the entity on success and null on a failed response or exception, which
                // GetStudentListAsync treats as failure.
                webRequest = WebRequest.Create("cl_getStudentsByClassId", "appRequest",RestSharp.Method.POST);
                webRequest.AddWebParam("classId", classId);

                WebResponse<ClassData> response = webClient.Execute<ClassData>(webRequest);
                if (response.AccessSccuessed)
                    return response.Entity;
            }
            catch (Exception e)
            {
                Logger.Log.Error("请求学生列表时异常.", e);
            }
            return null;
        }

        #endregion

        #region 获取班级分组信息
        public DownloadResponseMessage GetGroupingInfo(StuInfo[] students)
        {
            // Requires CurrentClassInfo to be set, as its class_id is read directly.
            return GetGroupingInfo(students, this.CurrentClassInfo.class_id);
        }

        private DownloadResponseMessage GetGroupingInfo(StuInfo[] students, string classId)
        {
            // Composition runs on every call so the Lazy imports are filled before _groupQuery is
            // used.
            PartLoader.ComposeParts(this);
            string host = GlobalVariant.GroupHost;

            //加上需要请求接口的地址
            string realHost = Path.Combine(host, "appclassgroup/getGroupInfoByTeaClaId.anys");
            
            // The query string is built by plain concatenation, e.g.
            // "...?teacherId=T1&classId=C1".
            Uri uri = new Uri(realHost + "?teacherId=" + this._teacherId + "&classId=" + classId);
            // A response of another type becomes null through the "as" cast, and the method then
            // returns null.
            var result = _groupQuery.Value.Query(uri) as DownloadResponseMessage;

            //此处根据之前新的接口请求出来的数据填充名称，名字是在这之前获取
            if (result?.classGroup != null)
            {
                for (int i = 0; i < result.classGroup.groups.Length; i++)
                {
                    // A null memberList makes the comparison false, so that group is skipped.
                    for (int k = 0; k < result.classGroup.groups[i].memberList?.Length; k++)
                    {
                        StudentTransModel rspStu = result.classGroup.groups[i].memberList[k];
                        // The server userId is parsed as an int and matched to user_id; a member
                        // with no matching student gets a null userName.
                        rspStu.userName = students.FirstOrDefault(s => s.user_id == Convert.ToInt32(rspStu.userId))?.user_name;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 班级分组信息存储到本地
        /// </summary>
        /// <param name="group"></param>
        private void SaveGroupToFile(ClassTransModel group, string classId)
        {
            string classFile = Path.Combine(GlobalVariant.UserDir, "classes", classId, "group.json");

            // With no group data, an existing group.json is deleted so stale groups are not
            // reloaded; deletion errors are ignored.
            if (group == null)
            {
                if (File.Exists(classFile))
                {
                    try
                    {
                        File.Delete(classFile);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
                _groupSave.Value?.SaveToFile(group, classFile);
        }
        #endregion
    }
}
