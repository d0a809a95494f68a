/*
 * Shows a dialog that creates a class or renames an existing one, and can import its students from
 * an Excel workbook. On confirm, a new class first gets a duplicate-name check and an id taken
 * from the current time. ReadExcel then runs before InsertClass, so a rejected workbook leaves the
 * class record unsaved, while the accepted students are inserted before it. Each student comes
 * from the first three columns of a row below the header, and their card ids are added to the
 * answer device's white list. A separate button copies a bundled template workbook to a path the
 * user picks.
 */
using log4net;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TeldaRia.App.AnswerDevice.Service;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Extension;
using static TeldaRia.Core.Common.Logger;
using TeldaRia.Core.Control.Controls.MsgBox;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Services;

namespace TeldaRia.App.ClassManage
{
    /// <summary>
    /// WinAddClass.xaml 的交互逻辑
    /// </summary>
    public partial class WinAddClass : Window
    {
        /// <summary>
        /// Null means a new class is being created. It is set either by the editing constructor or
        /// by BtnOK_Click on the first confirm.
        /// </summary>
        ClassModel _classModel = null;

        public WinAddClass()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Edit mode keeps the given model and shows its current name. The call chains to this() so
        /// txtClassName exists before it is filled.
        /// </summary>
        public WinAddClass(ClassModel classModel)
            : this()
        {
            _classModel = classModel;
            txtClassName.Text = _classModel.class_name;
        }

        /// <summary>
        /// DragMove throws when the left button is not down, for example on a right click, so any
        /// exception is swallowed.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch { }
        }
        /// <summary>
        /// 添加班级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // A name made only of whitespace counts as empty.
            if (string.IsNullOrWhiteSpace(this.txtClassName.Text))
            {
                this.txtClassName.Focus();
                MessageBoxDlg.Show("班级名称不能为空");
                return;
            }
            // Only a new class gets the duplicate-name check. Once _classModel is assigned here,
            // it stays set even if the import fails, so a retry skips the check and reuses the
            // same id.
            if (_classModel == null)
            {
                //验证班级名称
                if (!CheckClassName(this.txtClassName.Text))
                {
                    MessageBoxDlg.Show(string.Format("已存在班级名称:{0}", this.txtClassName.Text));
                    this.txtClassName.Focus();
                    return;
                }
                _classModel = new ClassModel();
                // The id is the current time turned into a Unix stamp by ToUnixStamp and stored as
                // text.
                _classModel.class_id = DateTime.Now.ToUnixStamp().ToString();
            }
            try
            {
                _classModel.class_name = this.txtClassName.Text;
                // ReadExcel also returns true when no file was chosen, so a class without students
                // is still saved. A false result leaves the dialog open.
                if (ReadExcel())
                {
                    ClassManageService.Instance.InsertClass(_classModel);
                    this.DialogResult = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the import or the insert is shown here, and the dialog stays
                // open.
                MessageBoxDlg.Show(string.Format("添加失败!{0}", ex.Message));
            }
        }

        private bool CheckClassName(string text)
        {
            // The comparison is exact and case-sensitive against every existing class name, and
            // true means the name is free.
            return ClassManageService.Instance.GetClassList().Count(c => c.class_name == text) == 0;
        }
        /// <summary>
        /// 读取excel
        /// </summary>
        /// <returns></returns>
        private bool ReadExcel()
        {
            // Returns true when the box is empty or the import finished. Returns false after a
            // message about a missing file, a bad workbook or a duplicate within the file.
            string FileName = this.txtFileName.Text;
            if (!string.IsNullOrWhiteSpace(FileName))
            {
                if (File.Exists(FileName))
                {
                    //复制临时文件备份
                    var tempFile = Path.Combine(GlobalVariant.Root, "temp", Path.GetFileName(FileName));
                    if (!Directory.Exists(Path.GetDirectoryName(tempFile)))
                        Directory.CreateDirectory(Path.GetDirectoryName(tempFile));
                    // The workbook is read from a copy in the temp folder under
                    // GlobalVariant.Root, which overwrites any earlier copy with the same name.
                    // The copy is deleted only on the path that reaches the end, and the early
                    // returns leave it in place.
                    File.Copy(FileName, tempFile, true);
                    IWorkbook wk = null;
                    using (FileStream stream = new FileStream(tempFile, FileMode.Open, FileAccess.Read))
                    {
                        // Only the exact lower-case extension ".xls" opens as the binary format
                        // through HSSF. Any other name, including ".XLS", is opened through XSSF.
                        if (Path.GetExtension(tempFile) == ".xls")
                            wk = new HSSFWorkbook(stream);
                        else
                            wk = new XSSFWorkbook(stream);
                        if (wk.NumberOfSheets < 1)
                        {
                            MessageBoxDlg.Show("文件内容不符合要求,请按样例填写", "文件错误", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxDlgIcon.Error);
                            return false;
                        }
                        // The sheet with the given name is preferred, and the first sheet is used
                        // when no sheet has that name.
                        var sheet = wk.GetSheet("学生列表");
                        if (sheet == null)
                            sheet = wk.GetSheetAt(0);
                        // LastRowNum is the zero-based index of the last row, so this rejects a
                        // sheet with no row after the header.
                        if (sheet.LastRowNum < 1)
                        {
                            MessageBoxDlg.Show("未读取到学生信息,请按样例填写", "文件错误", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxDlgIcon.Error);
                            return false;
                        }
                        List<Student> list = new List<Student>();
                        // Row 0 is the header, and the loop runs through LastRowNum inclusive. For
                        // example, LastRowNum 30 reads rows 1 to 30.
                        for (int i = 1; i < sheet.LastRowNum + 1; i++)
                        {
                            var row = sheet.GetRow(i);
                            // LastCellNum is one past the last cell index, so 3 or more means the
                            // row reaches the third column. GetRow returns null for a row that
                            // does not exist.
                            if (row != null&&row.LastCellNum>=3)//至少3列
                            {
                                // A row missing any of its first three cells is skipped entirely
                                // rather than reported.
                                if (row.GetCell(0) != null && row.GetCell(1) != null && row.GetCell(2) != null)
                                {
                                    //校验
                                    var stu = new Student();
                                    // Each cell is turned into text with ToString and trimmed. A
                                    // numeric cell therefore arrives as NPOI's text form of the
                                    // number.
                                    stu.student_num = row.GetCell(0).ToString().Trim();
                                    stu.student_name = row.GetCell(1).ToString().Trim();
                                    stu.card_id = row.GetCell(2).ToString().Trim();
                                    stu.class_id = _classModel.class_id;
                                    // A card id or student number already in the list aborts the
                                    // whole import, and nothing has been inserted at this point.
                                    // Only rows already accepted are compared, so rows dropped by
                                    // CheckStudent are not.
                                    if (list.Count(d => d.card_id == stu.card_id || d.student_num == stu.student_num) > 0)
                                    {
                                        MessageBoxDlg.Show(string.Format("学生{0}的学号或答题器序列号重复,请修改后重试!", stu.student_name), "提示", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxDlgIcon.Error);
                                        return false;
                                    }
                                    // A non-null result, which the inline note ties to an existing
                                    // class and number pair, drops the row without any message.
                                    if (ClassManageService.Instance.CheckStudent(stu, false) == null)//通过学号判断"班级+学号"是否重复
                                    {
                                        list.Add(stu);
                                    }
                                }
                            }
                        }
                        // All the accepted students are inserted in one call, even when the list
                        // is empty.
                        ClassManageService.Instance.InsertStudents(list);
                        // Only the card ids of the students just inserted are passed to the device
                        // white list.
                        AppService.Instance.AnswerDevice.AddWhiteList(list.Select(s => s.card_id).ToList());
                    }
                    File.Delete(tempFile);
                }
                else
                {
                    MessageBoxDlg.Show("文件不存在");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Cancel closes the dialog with a false result and saves nothing.
        /// </summary>
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnOpenFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "Excel文件 | *.xls;*.xlsx";
            if (openFileDialog.ShowDialog() == true)
            {
                txtFileName.Text = openFileDialog.FileName;
            }
        }
        //下载示例文件
        private void button_Click(object sender, RoutedEventArgs e)
        {
            // The template is the workbook with the given name in the db folder under
            // GlobalVariant.Root.
            var sampleFile = Path.Combine(GlobalVariant.Root, "db", "导入模板.xls");
            if (!File.Exists(sampleFile))
            {
                MessageBoxDlg.Show("示例文件丢失");
                return;
            }
            var save = new Microsoft.Win32.SaveFileDialog();
            save.Filter = "Excel文件 | *.xls;*.xlsx";
            save.Title = "请下载模板文件";
            save.CheckFileExists = false;
            save.CheckPathExists = true;
            save.CreatePrompt = true;
            save.FileName = "导入模板";
            // ShowDialog returns false on cancel, so Value is safe to read here.
            if (save.ShowDialog().Value)
            {
                if (!Directory.Exists(Path.GetDirectoryName(save.FileName)))
                    Directory.CreateDirectory(Path.GetDirectoryName(save.FileName));
                try
                {
                    // Copying overwrites any file that already exists at the chosen path.
                    File.Copy(sampleFile, save.FileName, true);
                    if (MessageBoxDlg.Show("下载成功,是否现在打开模板?", "下载成功", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        try
                        {
                            // Starting a file path opens it with the program associated with its
                            // type. A failure is logged and reported to the user instead of
                            // aborting the download.
                            System.Diagnostics.Process.Start(save.FileName);
                        }
                        catch (Exception ex)
                        {
                            Log.ErrorFormat("打开Excel模板失败:{0}", ex);
                            MessageBoxDlg.Show("打开模板失败,请检查本机是否安装可以编辑Excel的程序");
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxDlg.Show(ex.Message);
                }
            }
        }
    }
}
