/*
 * A page that shows the view model's groups as GroupControls plus one ungrouped control, lets the
 * user drag members between them, and uploads the result. Load builds the controls. Save collects
 * every non-empty group except id -1 and passes it to the view model. The UploadGroupCompleted
 * callback moves onto the UI thread, where it either reports an error or shuts the app down. The
 * handler is subscribed in the constructor and removed on Unloaded, and removing it with a new
 * delegate works because delegates compare by target and method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grouping.Application.Model;
using GroupItem = Grouping.Application.Model.GroupItem;
using System.Windows;
using System.Windows.Controls;
using Grouping.Interface.Model;
using Grouping.Application.Controls;

namespace Grouping.Application.Pages
{
    /// <summary>
    /// SaveGroupingPage.xaml 的交互逻辑
    /// </summary>
    public partial class SaveGroupingPage : Page
    {

        /// <summary>
        /// Created once and reused, so a later AddUnGroupControl call only refills it.
        /// </summary>
        GroupControl _unGroupCtrl = null;

        /// <summary>
        /// The vertical offset that edge scrolling steps from. Sv_ScrollChanged keeps it in sync
        /// with the real scroll position.
        /// </summary>
        double _currentScrollableHeight = 0;


        public SaveGroupingPage()
        {
            InitializeComponent();
            this.Loaded += SaveGroupingPage_Loaded;
            this.Unloaded += SaveGroupingPage_Unloaded;
            App.Instance.ViewModelInstance.UploadGroupCompleted += new Action<int, string>(ViewModelInstance_UploadGroupCompleted);
        }

        /// <summary>
        /// Only code 200 counts as success. On failure the error is shown and Save is re-enabled;
        /// on success the application shuts down.
        /// </summary>
        private void ViewModelInstance_UploadGroupCompleted(int code, string msg)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                App.Instance.Loading.Value.Hide();
                if (code != 200)
                {
                    MessageBox.Show(msg);
                    btn_Save.IsEnabled = true;
                    return;
                }
                App.Instance.Shutdown();
            }));
        }

        private void SaveGroupingPage_Unloaded(object sender, RoutedEventArgs e)
        {
            App.Instance.ViewModelInstance.UploadGroupCompleted -= new Action<int, string>(ViewModelInstance_UploadGroupCompleted);
        }

        private void SaveGroupingPage_Loaded(object sender, RoutedEventArgs e)
        {
            CreateGroupControl();
        }

        /// <summary>
        /// 创建分组控件
        /// </summary>
        private void CreateGroupControl()
        {
            foreach (var kvp in App.Instance.ViewModelInstance.Groups)
            {
                GroupControl g = new GroupControl();
                g.Margin = new Thickness(15);
                g.CountOfGroup = kvp.Value.Count;
                g.GroupID = kvp.Key.Id;
                // A group with no name falls back to its id, so Id 3 becomes "第3组".
                g.GroupName = kvp.Key.Name ?? $"第{kvp.Key.Id}组";
                g.SetItems(ConvertStudentsToGrouItems(kvp.Value));
                ItemsStackPanel.Children.Add(g);
            }
            //后台创建 未分组控件
            AddUnGroupControl();
        }

        /// <summary>
        /// 添加未分组控件
        /// </summary>
        private void AddUnGroupControl()
        {
            if (_unGroupCtrl == null)
            {
                _unGroupCtrl = new GroupControl();
                _unGroupCtrl.Margin = new Thickness(15);
                _unGroupCtrl.GroupID = -1;
                _unGroupCtrl.GroupName = "未分组";
                _unGroupCtrl.Tag = "未分组";
                ItemsStackPanel.Children.Add(_unGroupCtrl);
            }

            List<Student> allGroupedStudents = new List<Student>();//已分组学生的集合
            foreach (var kvp in App.Instance.ViewModelInstance.Groups)
            {
                allGroupedStudents.AddRange(kvp.Value);
            }

            // Except is a set difference, so the result is every student found in no group,
            // compared by StudentComparer, with duplicates removed.
            IEnumerable<Student> ungroupedStudents = App.Instance.ViewModelInstance.AllStudents.Except(allGroupedStudents, new Comparers.StudentComparer());//获取未分组(2个对象没有实现IEquality接口判断,必须添加判断接口规则)
            List<GroupItem> unGroupItems = ConvertStudentsToGrouItems(ungroupedStudents.ToList());

            _unGroupCtrl.CountOfGroup = unGroupItems.Count;
            _unGroupCtrl.SetItems(unGroupItems);
        }

        /// <summary>
        /// A null list gives an empty result. Each student's uid and uname become the item's Id and
        /// DisplayText, and GetGroupResult maps them back.
        /// </summary>
        private List<GroupItem> ConvertStudentsToGrouItems(List<Student> students)
        {
            List<GroupItem> items = new List<GroupItem>();
            if (students != null)
            {
                foreach (var item in students)
                {
                    items.Add(new GroupItem { Id = item.uid, DisplayText = item.uname });
                }
            }
            return items;
        }

        /// <summary>
        /// 鼠标经过时，处理滚动条滚动
        /// </summary>
        private void Canvas_DragOver(object sender, DragEventArgs e)
        {
            // The thresholds are fixed distances from the viewer's top edge: at 360 or more the
            // view scrolls down, and at 40 or less it scrolls up. The field is passed before it
            // changes, so each DragOver event moves the view by at most one unit.
            Point point = e.GetPosition(Sv);
            if (point.Y >= 360)
            {
                if (_currentScrollableHeight < Sv.ScrollableHeight)
                {
                    Sv.ScrollToVerticalOffset(_currentScrollableHeight++);//每次滚动高度1，滚动的太快，页面就会像闪烁，不顺畅
                }
            }
            else if (point.Y <= 40)
            {
                if (_currentScrollableHeight > 0)
                {
                    Sv.ScrollToVerticalOffset(_currentScrollableHeight--);
                }
            }

        }

        private void Sv_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Manual scrolling updates the field too, so edge scrolling continues from the actual
            // position.
            _currentScrollableHeight = Sv.ContentVerticalOffset;
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the students before leaving, so the next page starts from the view model's
            // data rather than the unsaved moves.
            App.Instance.ViewModelInstance.LoadStudents();
            if (NavigationService.CanGoBack)
            {
                // Back to the page before, the start page. With no history, the page goes to the
                // start page instead.
                NavigationService?.GoBack();
                return;
            }
            NavigationService?.Navigate(new Uri("Pages/StartGroupingPage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// 获取分组组进度
        /// </summary>
        /// <returns></returns>
        private Dictionary<Group, List<Student>> GetGroupResult()
        {

            // Groups with no members are dropped, and the ungrouped control is always skipped. For
            // example, groups holding 2, 0 and 3 members give a dictionary with 2 entries.
            List<GroupControl> groupControls = ItemsStackPanel.Children.OfType<GroupControl>().ToList();

            Dictionary<Group, List<Student>> groupDic = new Dictionary<Group, List<Student>>();

            //未分组以外的组
            groupControls.ForEach(g =>
            {
                if (g.GroupID != -1)
                {
                    List<Student> students = g.GetItems().Select(i => new Student { uid = i.Id, uname = i.DisplayText })
                .ToList();
                    //只保存分组数大于0个的分组
                    if (students.Count > 0)
                    {
                        groupDic.Add(new Group { Id = g.GroupID, Name = g.GroupName }, students);
                    }
                }
            });
            return groupDic;
        }

        private void btn_Save_Click(object sender, RoutedEventArgs e)
        {
            //保存分组进度
            new Action(() =>
            {
                // The outer delegate runs on a pool thread, but it only dispatches back to the UI
                // thread, where all the controls are read.
                this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Dictionary<Group, List<Student>> saveGroups = GetGroupResult();
                            if (saveGroups.Count > 0)
                            {
                                // Save stays disabled until a failed upload re-enables it.
                                btn_Save.IsEnabled = false;
                                App.Instance.Loading.Value.Show();
                                App.Instance.ViewModelInstance.Save(saveGroups);
                            }
                            else
                            {
                                MessageBox.Show("没有进行分组,无法保存!", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                        }));
            }).BeginInvoke(null, null);
        }
    }
}
