/*
 * Shows a dialog over the shared ClassManageViewModel that asks it to save the selected students.
 * If SaveSelectStudent returns null, the dialog closes with a true result. Any returned string is
 * instead shown in lblError, and the dialog stays open. An exception is logged and reported in a
 * message box.
 */
using log4net;
using System;
using System.Windows;
using System.Windows.Input;
using TeldaRia.App.ClassManage.ViewModel;
using static TeldaRia.Core.Common.Logger;
using TeldaRia.Core.Control.Controls.MsgBox;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Services;

namespace TeldaRia.App.ClassManage
{
    /// <summary>
    /// WinStudent.xaml 的交互逻辑
    /// </summary>
    public partial class WinStudent : Window
    {
        ClassManageViewModel _viewModel = null;
        /// <summary>
        /// The constructor is private, so the window can only be built with a view model, which
        /// also becomes its binding source.
        /// </summary>
        private WinStudent()
        {
            InitializeComponent();
        }

        public WinStudent(ClassManageViewModel _viewModel)
            : this()
        {
            this._viewModel = _viewModel;
            this.DataContext = _viewModel;
            lblError.Visibility = Visibility.Visible;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch { }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window that was opened with ShowDialog.
            this.DialogResult = false;
        }


        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Null means the students were saved, and any other value is the error text to
                // display.
                var msg = _viewModel.SaveSelectStudent();
                if (msg == null)
                {
                    this.DialogResult = true;
                }
                else
                {
                    ShowError(msg);
                }
            }
            catch (Exception ex)
            {
                Log.ErrorFormat("添加学生出错:{0}", ex);
                MessageBoxDlg.Show("添加学生出错");
            }

        }

        private void ShowError(string msg)
        {
            lblError.Visibility = Visibility.Visible;
            lblError.Content = msg;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Topmost keeps the dialog above other windows once it has loaded.
            this.Topmost = true;
        }
    }
}
