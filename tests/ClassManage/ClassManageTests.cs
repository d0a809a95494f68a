/*
 * Tests the class management jobs through ClassManageViewModel and the services, each on a
 * database under a fresh temp GlobalVariant.Root. The constructor also clears CurrentClass, and
 * Dispose restores the root and deletes the folder. WhiteList re-reads the answer device's card
 * whitelist on every access, so assertions see the list as it is after each save. The tests cover
 * the import template, adding a class from a filled template, renaming, deleting, editing students
 * and refusing bad student numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using TeldaRia.App.AnswerDevice.Service;
using TeldaRia.App.ClassManage.ViewModel;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Services;
using Xunit;

namespace TeldaRia.Tests.ClassManage
{
    /// <summary>The jobs of the class management windows, through their view model and 070 on a temp database.</summary>
    [Collection("Data")]
    public class ClassManageTests : IDisposable
    {
        private readonly string _oldRoot = GlobalVariant.Root;
        private readonly string _root = Path.Combine(Path.GetTempPath(), "teldaria-class-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read again on each access rather than cached, so each Contains check reflects the latest
        /// save or delete.
        /// </summary>
        private static List<string> WhiteList { get { return AppService.Instance.AnswerDevice.GetWhiteList(); } }

        public ClassManageTests() { GlobalVariant.Root = _root; GlobalVariant.CurrentClass = null; }

        public void Dispose()
        {
            GlobalVariant.Root = _oldRoot;
            GlobalVariant.CurrentClass = null;
            if (Directory.Exists(_root)) Directory.Delete(_root, true);
        }

        private static ClassModel AddClass(string id, string name)
        {
            var cls = new ClassModel { class_id = id, class_name = name };
            ClassManageService.Instance.InsertClass(cls);
            return cls;
        }

        [Fact]
        public void DownloadedTemplateIsTheRosterSheetWithItsHeader()
        {
            // The template's 学生列表 sheet has a header row at index 0 with three columns: number,
            // name and card id.
            using (var stream = File.OpenRead(Path.Combine(RepoPaths.Dist, "db", "导入模板.xls")))
            {
                var row = new HSSFWorkbook(stream).GetSheet("学生列表").GetRow(0);
                Assert.Equal(new[] { "学号", "姓名", "答题器编号" }, row.Cells.Select(c => c.ToString()));
            }
        }

        [Fact]
        public void AddClassWithRosterFilledInTheTemplate()
        {
            var roster = Path.Combine(_root, "roster.xls");
            Directory.CreateDirectory(_root);
            var book = new HSSFWorkbook(File.OpenRead(Path.Combine(RepoPaths.Dist, "db", "导入模板.xls")));
            string[][] rows = { new[] { "01", "张三", "R1" }, new[] { "02", "李四", "R2" } };
            for (int i = 0; i < rows.Length; i++)
            {
                // Data rows start at index 1, because row 0 is the header.
                var row = book.GetSheet("学生列表").CreateRow(i + 1);
                for (int c = 0; c < 3; c++) row.CreateCell(c).SetCellValue(rows[i][c]);
            }
            using (var f = File.Create(roster)) book.Write(f);
            // As WinAddClass.ReadExcel reads it: rows 1.. as number | name | card; then InsertStudents, AddWhiteList, InsertClass.
            var sheet = new HSSFWorkbook(File.OpenRead(roster)).GetSheet("学生列表");
            // LastRowNum is the zero-based index of the last row. With a header and two students
            // it is 2, so Range(1, 2) reads rows 1 and 2. Rows for which CheckStudent returns an
            // error text are dropped.
            var students = Enumerable.Range(1, sheet.LastRowNum).Select(sheet.GetRow).Select(r => new Student { student_num = r.Cells[0].ToString(),
                student_name = r.Cells[1].ToString(), card_id = r.Cells[2].ToString(), class_id = "1700000001" })
                .Where(s => ClassManageService.Instance.CheckStudent(s, false) == null).ToList();
            ClassManageService.Instance.InsertStudents(students);
            // Every imported card id is added to the device whitelist, which the final assertion
            // checks for R2.
            AppService.Instance.AnswerDevice.AddWhiteList(students.Select(s => s.card_id).ToList());
            AddClass("1700000001", "一班");
            var vm = new ClassManageViewModel();
            Assert.Equal("一班", vm.ClassList.Single().class_name);
            // Selecting the class loads its students into StudentList.
            vm.SelectedClass = vm.ClassList.Single();
            Assert.Equal(new[] { "张三", "李四" }, vm.StudentList.Select(s => s.student_name));
            Assert.Contains("R2", WhiteList);
        }

        [Fact]
        public void RenameClassReplacesTheClassInSession()
        {
            // The renamed class is also the one in session, so SaveSelectClass must update
            // CurrentClass as well as the database.
            GlobalVariant.CurrentClass = AddClass("1700000002", "一班");
            var vm = new ClassManageViewModel { SelectedClass = ClassManageService.Instance.GetClassList().Single() };
            vm.SelectedClass.class_name = "二班";
            vm.SaveSelectClass();
            Assert.Equal("二班", ClassManageService.Instance.GetClassByID("1700000002").class_name);
            Assert.Equal("二班", GlobalVariant.CurrentClass.class_name);
        }

        [Fact]
        public void DeleteClassRemovesItWithItsStudents()
        {
            AddClass("1700000003", "一班");
            var vm = new ClassManageViewModel { SelectedClass = ClassManageService.Instance.GetClassList().Single() };
            vm.SelectedStudent = new Student { student_num = "01", student_name = "张三", card_id = "D1" };
            // A student is saved into the class first, so the delete is shown to remove students
            // as well as the class.
            Assert.Null(vm.SaveSelectStudent());
            vm.DelSelectedClass();
            Assert.Empty(vm.ClassList);
            Assert.Empty(ClassManageService.Instance.GetStudentList());
        }

        [Fact]
        public void StudentDialogFieldsAreSavedOnAddEditAndDelete()
        {
            AddClass("1700000004", "一班");
            var vm = new ClassManageViewModel { SelectedClass = ClassManageService.Instance.GetClassList().Single() };
            // WinStudent's text boxes are bound to SelectedStudent's fields.
            vm.SelectedStudent = new Student();
            // The fields are set one by one on the selected student, as the text-box bindings
            // would set them.
            vm.SelectedStudent.student_num = "01"; vm.SelectedStudent.student_name = "张三"; vm.SelectedStudent.card_id = "S1";
            Assert.Null(vm.SaveSelectStudent());
            Assert.Contains("S1", WhiteList);
            vm.SelectedStudent = vm.StudentList.Single();
            vm.SelectedStudent.student_name = "李四"; vm.SelectedStudent.card_id = "S2";
            // Changing the card of an existing student puts the new card on the whitelist and
            // removes the old one.
            Assert.Null(vm.SaveSelectStudent());
            Assert.Equal("李四:S2", string.Join(",", vm.StudentList.Select(s => s.student_name + ":" + s.card_id)));
            Assert.Contains("S2", WhiteList);
            Assert.DoesNotContain("S1", WhiteList);
            vm.SelectedStudent = vm.StudentList.Single();
            // Deleting the student also removes its card from the whitelist.
            vm.DeleteSelectedStudent();
            Assert.Empty(vm.StudentList);
            Assert.DoesNotContain("S2", WhiteList);
        }

        [Fact]
        public void DuplicateOrEmptyStudentNumberIsRefused()
        {
            AddClass("1700000005", "一班");
            var vm = new ClassManageViewModel { SelectedClass = ClassManageService.Instance.GetClassList().Single() };
            foreach (var s in new[] { "01,E1", "02,E2" })
            {
                vm.SelectedStudent = new Student { student_num = s.Split(',')[0], student_name = "张三", card_id = s.Split(',')[1] };
                Assert.Null(vm.SaveSelectStudent());
            }
            // Changing the second student's number to the first one's is refused with the
            // duplicate-number text.
            vm.SelectedStudent = vm.StudentList.Last();
            vm.SelectedStudent.student_num = "01";
            Assert.Equal("学号已存在", vm.SaveSelectStudent());
            // A number of a single space counts as empty and is refused with the empty-number
            // text.
            vm.SelectedStudent = new Student { student_num = " ", student_name = "李四", card_id = "E3" };
            Assert.Equal("学号不能为空", vm.SaveSelectStudent());
        }
    }
}
