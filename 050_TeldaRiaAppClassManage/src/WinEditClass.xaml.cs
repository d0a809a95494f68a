/*
 * Modal dialog that edits a class's name. It starts with the model's current name and checks the
 * new text when OK is pressed. It reports the outcome through DialogResult and does not change the
 * passed model itself; the model supplies only the initial name and the id used to rule out
 * duplicates.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TeldaRia.Core.Common;
using TeldaRia.Core.Control.Controls.MsgBox;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Services;

namespace TeldaRia.App.ClassManage
{
    /// <summary>
    /// WinEditClass.xaml 的交互逻辑
    /// </summary>
    public partial class WinEditClass : Window
    {
        ClassModel _classModel = null;
        public WinEditClass(ClassModel classModel)
        {
            InitializeComponent();         
            _classModel = classModel;
            this.txtClassName.Text = classModel.class_name;
           
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {

            if (string.IsNullOrWhiteSpace(this.txtClassName.Text))
            {
                MessageBoxDlg.Show("班级名称不能为空");
                return;
            }
            //验证班级名称
            if (ClassManageService.Instance.GetClassList().Where(c => c.class_name == this.txtClassName.Text && c.class_id != _classModel.class_id).Count() > 0)
            {
                MessageBoxDlg.Show("班级名称已存在");
                return;
            }
            // Setting DialogResult closes a window opened with ShowDialog and returns this value
            // to the caller.
            DialogResult = true;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// 拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left mouse button is down, so other buttons would
                // raise an exception that is swallowed here.
                this.DragMove();
            }
            catch
            {
                // ignored
            }
        }
    }
}
