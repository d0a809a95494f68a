/*
 * Code-behind for the class management window, where classes and their students are listed, added,
 * edited and deleted. The constructor makes a ClassManageViewModel the DataContext, and each
 * button handler opens a dialog or asks for confirmation, calls the view model, then refreshes the
 * grids. ShowView called with two or more parameters turns on create mode: the caller view is
 * hidden and remembered, and with "class" the add-class dialog opens at once. HideView ends create
 * mode and shows the remembered view again with "refresh".
 */
using log4net;
using StateManager.Interface;
using StateManager.Interface.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel.Composition;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Interface.View;
using TeldaRia.App.ClassManage.ViewModel;
using System.Windows.Automation;
using TeldaRia.Core.Common;
using TeldaRia.Core.Control.Controls.MsgBox;
using TeldaRia.Core.Interface;
using System.Windows.Forms;

namespace TeldaRia.App.ClassManage
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    [Export("ClassManage", typeof(IMainView))]
    public partial class MainWindow : Window, IMainView
    {

        #region property

        /// <summary>
        /// The view passed as ShowView's first parameter; HideView calls it back with "refresh"
        /// when create mode ends.
        /// </summary>
        IMainView _classList;
        ClassManageViewModel _viewModel;

        /// <summary>
        /// Set by ShowView when it gets two or more parameters and cleared by HideView. While set,
        /// the close button skips the empty-class check and a cancelled add-class dialog hides the
        /// window.
        /// </summary>
        bool isCreate = false;
        #region 视图名称

        public string ViewName
        {
            get
            {
                return "班级管理";
            }
        }
        #endregion


        #endregion

        #region construct
        public MainWindow()
        {
            InitializeComponent();
            // SystemParameters.WorkArea is the desktop area not covered by the taskbar, so
            // maximizing stays within it.
            Rect rectangle = SystemParameters.WorkArea;
            this.MaxHeight = rectangle.Height;
            this.MaxWidth = rectangle.Width;
            if (_viewModel == null)
            {
                _viewModel = new ClassManageViewModel();
            }
            this.DataContext = _viewModel;
            // When the row selection is lost, the last class row is selected again.
            dataGridClass.SelectedCellsChanged += DataGridClass_SelectedCellsChanged;
            this.Loaded += MainWindow_Loaded;
        }

        private void DataGridClass_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // Only acts when rows exist but nothing is selected, for example after the class list
            // reloads. With 3 rows it selects Items[2], so SelectedItem is non-null again and the
            // delete check can pass.
            if (dataGridClass.Items.Count > 0 && dataGridClass.SelectedItem == null)
            {
                dataGridClass.SelectedItem = dataGridClass.Items[dataGridClass.Items.Count - 1];
            }
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region event

        #region 右上角

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            // Max and Normal share one spot, so only one of the two buttons is visible at a time.
            WindowState = System.Windows.WindowState.Maximized;
            btnMax.Visibility = System.Windows.Visibility.Collapsed;
            btnNormal.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Outside create mode, the window will not hide while the current course class has no
        /// students. If GlobalVariant.CurrentClass is null, the null-conditional gives null, which
        /// is not equal to 0, so the window hides.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            //系统关闭按钮
            if (!isCreate)
            {
                //窗口关闭按钮

                if (GlobalVariant.CurrentClass?.studentList.Count == 0)
                {
                    // The add-student dialog opens instead of closing, and the return keeps the
                    // window visible.
                    MessageBoxDlg.Show("当前开课班级中没有学生");
                    btnCreateStudent_Click(sender, e);
                    return;
                }
            }

            HideView();
        }

        private void btnNormal_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Normal;
            btnNormal.Visibility = System.Windows.Visibility.Collapsed;
            btnMax.Visibility = System.Windows.Visibility.Visible;
        }
        #endregion
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {

            // DragMove throws when the left button is not held down, so the empty catch keeps a
            // click from failing.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && e.RightButton != MouseButtonState.Pressed)
            {

                try
                {
                    this.DragMove();
                }
                catch { }
            }
        }

        private void btnAddClass_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns bool?, and only true counts as a class added. Refresh clears
            // ClassList so the next read loads it from the service again.
            if (new WinAddClass().ShowDialog() == true)
            {
                //添加班级节点成功信息,刷新班级列表
                _viewModel.Refresh();
                this.Show();//是当前窗口仍旧显示
            }
            else
            {
                // In create mode, cancelling the dialog also ends create mode and returns to the
                // caller view through HideView.
                if (isCreate)
                {
                    HideView();//隐藏当前窗体

                }
            }
        }

        #endregion

        #region IMainView

        public void Operator(params object[] parameters)
        {
        }

        /// <summary>
        /// 隐藏视图
        /// </summary>
        public void HideView()
        {
            // The window is hidden first, so the caller view shows on its own. Outside create mode
            // nothing else happens.
            this.Hide();
            if (isCreate)
            {
                isCreate = false;
                _classList?.ShowView("refresh");
            }
        }

        public bool CloseView(params object[] paramters)
        {
            return false;
        }

        /// <summary>
        /// 显示视图
        /// </summary>
        /// <param name="paramters">
        ///   <item name="0">上一个窗口</item>
        ///   <item name="1">选中的状态窗口</item>
        ///  </param>
        public void ShowView(params object[] paramters)
        {
            // The window is shown in every case. Only calls with at least two parameters enter
            // create mode.
            this.Show();
            //直接添加
            if (paramters != null && paramters.Length > 1)
            {
                isCreate = true;
                _classList = paramters[0] as IMainView;
                _classList?.HideView();
                // The dynamic cast makes == bind at run time, so a string argument is compared by
                // value rather than by reference.
                if ((dynamic)paramters[1] == "class")
                {
                    this.Hide();
                    // The window is hidden again and the add-class flow runs as if clicked. The
                    // handler does not read the null sender or args.
                    btnAddClass_Click(null, null);
                }
            }
        }
        #endregion

        #region button event

        private void btnDelCalss_Click(object sender, RoutedEventArgs e)
        {
            // Both the view model selection and a grid row must be present.
            if (_viewModel.SelectedClass == null || dataGridClass.SelectedItem == null)
            {
                MessageBoxDlg.Show("请选中要删除的数据!");
                return;
            }
            // The class now open for the course is protected from deletion, matched by class_id.
            if (GlobalVariant.CurrentClass?.class_id == _viewModel.SelectedClass?.class_id)
            {
                MessageBoxDlg.Show("当前开课班级不能删除!");
                return;
            }
            if (MessageBoxDlg.Show("确定要删除该数据吗?", "提示", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                _viewModel.DelSelectedClass();
            }
        }

        private void btnEditClass_Click(object sender, RoutedEventArgs e)
        {
            // The class is saved only when the name actually changed. SaveSelectClass updates or
            // inserts it and keeps GlobalVariant.CurrentClass in step. Items.Refresh then redraws
            // the row.
            WinEditClass editClass = new WinEditClass(_viewModel.SelectedClass);

            if (editClass.ShowDialog() == true)
            {
                if (_viewModel.SelectedClass.class_name != editClass.txtClassName.Text)
                {
                    _viewModel.SelectedClass.class_name = editClass.txtClassName.Text;
                    _viewModel.SaveSelectClass();
                    dataGridClass.Items.Refresh();
                }
            }
        }

        private void btnEditStudent_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid.SelectedItem == null)
            {
                MessageBoxDlg.Show("请选择要修改学生数据!");
                return;
            }

            // The dialog fields are filled from the selected grid row, and both grids are redrawn
            // only when the dialog returns true.
            var stu = dataGrid.SelectedItem as Student;

            var win = new WinStudent(_viewModel);
            win.lblTitle.Content = "编辑学生";
            win.txtDeviceID.Text = stu?.card_id;
            win.txtName.Text = stu?.student_name;
            win.txtNumber.Text = stu?.student_num;
            if (win.ShowDialog() == true)
            {
                dataGrid.Items.Refresh();
                dataGridClass.Items.Refresh();
            }
        }

        private void btnCreateStudent_Click(object sender, RoutedEventArgs e)
        {
            var win = new WinStudent(_viewModel);
            // A blank Student replaces any earlier selection so the dialog starts empty. The
            // setter stores a copy of it.
            _viewModel.SelectedStudent = new Student();
            win.lblTitle.Content = "添加学生";
            if (win.ShowDialog() == true)
            {
                dataGrid.Items.Refresh();
                dataGridClass.Items.Refresh();
            }
        }

        private void btnDelStudent_Click(object sender, RoutedEventArgs e)
        {
            if (dataGrid.SelectedItem == null)
            {
                MessageBoxDlg.Show("请选择要操作学生数据!");
                return;
            }
            if (MessageBoxDlg.Show("确定要删除该数据吗?", "提示", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                // DeleteSelectedStudent rethrows after logging, so a service error leaves this
                // handler before the grids refresh.
                _viewModel.DeleteSelectedStudent();
                dataGrid.Items.Refresh();
                dataGridClass.Items.Refresh();
            }
        }

        #endregion
    }
}
