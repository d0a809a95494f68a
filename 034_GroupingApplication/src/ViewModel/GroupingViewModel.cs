using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using GroupService.Interface;
using GroupService.Interface.Model;
using GroupService.Interface.Model.Download;
using GroupService.Interface.Model.Upload;
using Grouping.Interface.Model;
using IGrouping.Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Grouping.Application.ViewModel
{
    /// <summary>
    /// The class being grouped: its students as node has them (/classInfo), its saved grouping
    /// (UserDir\classes\ClassId\group.json, as the class list keeps it), a new split into
    /// GroupCount groups, and the save: uploaded to the group service, then kept in group.json.
    /// </summary>
    public class GroupingViewModel : IGroupingViewModel
    {
        [Import]
        private IGroupQuery _groupQuery;

        [Import]
        private IGroupSave _groupSave;

        private readonly Random _random = new Random();
        private string _teacherId, _userDir, _classId, _className;
        private int _mainProcessId, _numberOfStudents, _numberOfGroupedStudents, _numberOfOnline, _groupCount;

        /// <param name="args">As 055 passes the click's: the install root, the menus folder, the
        /// signed-in user (JSON) and the id of the main process. The class is the one the class list
        /// opened last: the newest class.json it keeps under UserDir\classes.</param>
        public GroupingViewModel(string[] args)
        {
            new CompositionContainer(new AssemblyCatalog(Assembly.Load("GroupService.Impl"))).ComposeParts(this);
            string Arg(int i) => args.Length > i ? args[i] : null;
            int id;
            TeacherId = (string)JObject.Parse(Arg(2))["user_id"];
            UserDir = Path.Combine(Arg(0), "UserData", TeacherId);
            var opened = Directory.GetFiles(Path.Combine(UserDir, "classes"), "class.json", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTime).Select(f => JObject.Parse(File.ReadAllText(f))).FirstOrDefault();
            ClassId = (string)opened?["classId"];
            ClassName = (string)opened?["className"];
            MainProcessId = int.TryParse(Arg(3), out id) ? id : 0;
        }

        private class ClassInfo
        {
            public string className;
            public Student[] students;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event Action<int> SelectTeamReceived;
        public event Action<int, string> UploadGroupCompleted;

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public string GroupHost { get; set; } = ConfigurationManager.AppSettings["GroupHost"];
        private string GroupFile => Path.Combine(UserDir, "classes", ClassId, "group.json");

        public bool ExistsLocalGroup { get; private set; }
        public string TeacherId { get { return _teacherId; } set { Set(ref _teacherId, value); } }
        public string UserDir { get { return _userDir; } set { Set(ref _userDir, value); } }
        public string ClassId { get { return _classId; } set { Set(ref _classId, value); } }
        public string ClassName { get { return _className; } set { Set(ref _className, value); } }
        public int MainProcessId { get { return _mainProcessId; } set { Set(ref _mainProcessId, value); } }
        public int NumberOfStudents { get { return _numberOfStudents; } set { Set(ref _numberOfStudents, value); } }
        public int NumberOfGroupedStudents { get { return _numberOfGroupedStudents; } set { Set(ref _numberOfGroupedStudents, value); } }
        public int NumberOfOnline { get { return _numberOfOnline; } set { Set(ref _numberOfOnline, value); } }
        public int GroupCount { get { return _groupCount; } set { Set(ref _groupCount, value); } }

        public List<Student> AllStudents { get; private set; } = new List<Student>();
        public Dictionary<Group, List<Student>> Groups { get; private set; } = new Dictionary<Group, List<Student>>();

        /// <summary>
        /// The students and the saved grouping, as they are now (the edits made since are dropped).
        /// </summary>
        public void LoadStudents()
        {
            try
            {
                using (var wc = new WebClient { Encoding = Encoding.UTF8 })
                {
                    AllStudents = JsonConvert.DeserializeObject<ClassInfo>(wc.DownloadString("http://localhost:7017/classInfo"))?.students?.ToList() ?? new List<Student>();
                }
            }
            catch (WebException)
            {
                AllStudents = new List<Student>();
            }
            var saved = _groupQuery.Query(GroupFile)?.groups ?? new GroupTransModel[0];
            Groups = saved.ToDictionary(g => new Group { Id = g.localGroupId, Name = g.groupName },
                g => (g.memberList ?? new StudentTransModel[0]).Select(m => AllStudents.FirstOrDefault(s => s.uid == m.userId) ?? new Student { uid = m.userId, uname = m.userName }).ToList());
            ExistsLocalGroup = Groups.Count > 0;
            Count();
        }

        /// <summary>
        /// Deals the students, in random order, into GroupCount groups named 第1组, 第2组, ...
        /// </summary>
        public void Start()
        {
            Groups = Enumerable.Range(1, GroupCount).ToDictionary(i => new Group { Id = i, Name = $"第{i}组" }, i => new List<Student>());
            var lists = Groups.Values.ToList();
            var n = 0;
            foreach (var student in AllStudents.OrderBy(s => _random.Next()))
            {
                lists[n++ % lists.Count].Add(student);
            }
            Count();
        }

        /// <summary>
        /// Drops a split that was not saved.
        /// </summary>
        public void End()
        {
            LoadStudents();
        }

        /// <summary>
        /// Uploads the grouping and, once the service has taken it (code 200), keeps it in
        /// group.json; UploadGroupCompleted gets the service's code and message either way.
        /// </summary>
        public void Save(Dictionary<Group, List<Student>> groups)
        {
            var trans = groups.Select(g => new GroupTransModel
            {
                groupId = g.Key.Id,
                localGroupId = g.Key.Id,
                groupName = g.Key.Name,
                memberList = g.Value.Select(s => new StudentTransModel { userId = s.uid, userName = s.uname }).ToArray()
            }).ToArray();
            Task.Run(() =>
            {
                var uri = new Uri(Path.Combine(GroupHost, "appclassgroup/saveGroupInfo.anys"));
                var response = _groupSave.Upload(uri, new GroupModel { teacherId = TeacherId, classId = ClassId, groups = trans.ToList() })
                    ?? new ResponseMessage { msg = "上传失败" };
                if (response.code == 200)
                {
                    _groupSave.SaveToFile(new ClassTransModel { classId = ClassId, groups = trans }, GroupFile);
                }
                UploadGroupCompleted?.Invoke(response.code, response.msg);
            });
        }

        private void Count()
        {
            NumberOfStudents = AllStudents.Count;
            NumberOfOnline = AllStudents.Count(s => s.connected);
            NumberOfGroupedStudents = Groups.Values.Sum(l => l.Count);
        }
    }
}
