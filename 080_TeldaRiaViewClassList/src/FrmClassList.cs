using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Extension;
using TeldaRia.Core.Control.Controls.MsgBox;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Interface.View;
using TeldaRia.Core.Services;
using TeldaRia.View.ClassList.Model;
using TeldaRia.View.ClassList.ViewModel;

namespace TeldaRia.View.ClassList
{
    /// <summary>
    /// 班级列表: signs the teacher in through the login view, lists the teacher's classes and opens
    /// the chosen one, then hands over to the main view.
    /// </summary>
    [Export("ClassList", typeof(IMainView))]
    public class FrmClassList : Form, IMainView
    {
        private readonly ListBox _lstClasses = new ListBox { Dock = DockStyle.Fill, FormattingEnabled = true };
        private readonly Button _btnAttend = new Button { Text = "上课", Dock = DockStyle.Bottom, Height = 40, Enabled = false };
        private readonly Label _lblStatus = new Label { Dock = DockStyle.Bottom, Height = 24, TextAlign = ContentAlignment.MiddleCenter };
        private ClassListViewModel _viewModel;

        [Import(typeof(ILoginView), AllowDefault = true)]
        public ILoginView LoginView { get; set; }

        [Import("MainView", typeof(IMainView), AllowDefault = true)]
        public Lazy<IMainView> MainView { get; set; }

        public FrmClassList()
        {
            Text = "选择班级";
            Name = "ClassList";
            Size = new Size(360, 480);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(_lstClasses);
            Controls.Add(_lblStatus);
            Controls.Add(_btnAttend);
            // ClassInfo holds fields, which DisplayMember can't name.
            _lstClasses.Format += (s, e) => e.Value = ((ClassInfo)e.ListItem).class_name;
            _lstClasses.SelectedIndexChanged += (s, e) => _btnAttend.Enabled = _lstClasses.SelectedItem != null;
            _btnAttend.Click += (s, e) => Attend((ClassInfo)_lstClasses.SelectedItem);
        }

        public string ViewName
        {
            get { return Name; }
        }

        public void ShowView(params object[] paramters)
        {
            Show();
            if (GlobalVariant.GetUser() == null && LoginView is Form)
            {
                ((Form)LoginView).ShowDialog(this);
            }
            if (GlobalVariant.GetUser() != null)
            {
                LoadClasses();
            }
        }

        public void HideView()
        {
            Hide();
        }

        public bool CloseView(params object[] paramters)
        {
            Close();
            return true;
        }

        public void Operator(params object[] parameters)
        {
        }

        private void LoadClasses()
        {
            _lblStatus.Text = "正在获取班级列表...";
            _viewModel = new ClassListViewModel(GlobalVariant.GetUser().id);
            _viewModel.GetClassListCompleted += (result, e) => BeginInvoke(new Action(() =>
            {
                var classes = result?.result ?? new ClassInfo[0];
                _lstClasses.Items.Clear();
                _lstClasses.Items.AddRange(classes);
                var defaultClass = classes.FirstOrDefault(c => c.class_id == _viewModel.GetDefaultClassId());
                if (defaultClass != null)
                    _lstClasses.SelectedItem = defaultClass;
                _lblStatus.Text = e != null ? e.Message : string.Empty;
            }));
            _viewModel.GetStudentListCompleted += (success, error) =>
            {
                if (success)
                    _viewModel.AttendClassAsync();
                else
                    BeginInvoke(new Action(() => { _lblStatus.Text = error; _btnAttend.Enabled = true; }));
            };
            _viewModel.OpenClassWarnning += msg => (bool)Invoke(new Func<bool>(() =>
            {
                var dlg = new MessageBoxDlg();
                dlg.InitialData(msg, "提示", MessageBoxButtons.YesNo, MessageBoxDlgIcon.Question);
                return dlg.ShowDialog(this) == DialogResult.Yes;
            }));
            _viewModel.ClassAttended += attended => BeginInvoke(new Action(() => OnClassAttended(attended)));
            _viewModel.GetClassListAsync();
        }

        private void Attend(ClassInfo classInfo)
        {
            _btnAttend.Enabled = false;
            _lblStatus.Text = "正在进入班级...";
            _viewModel.CurrentClassInfo = classInfo;
            _viewModel.GetStudentListAsync();
        }

        private void OnClassAttended(bool attended)
        {
            if (!attended)
            {
                _lblStatus.Text = "开启互联课堂失败";
                _btnAttend.Enabled = true;
                return;
            }
            GlobalVariant.TeachRecordID = TeachRecordService.Instance.Insert(new TeachRecord
            {
                StartTime = DateTime.Now.ToUnixStamp(),
                ClassID = GlobalVariant.CurrentClass.class_id
            });
            _lblStatus.Text = string.Empty;
            // A main view that cannot be shown here is passed over as a missing one is.
            try
            {
                MainView?.Value?.ShowView();
            }
            catch (Exception ex)
            {
                Logger.Log.Error("无法打开主界面.", ex);
            }
            Hide();
        }
    }
}
