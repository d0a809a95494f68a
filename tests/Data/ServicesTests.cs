/*
 * Defines the "Data" test collection with parallelization disabled, so every class tagged Data
 * runs one at a time. This matters because they all change the process-wide GlobalVariant.Root.
 * ServicesTests points the root at a fresh temp folder for each test and deletes that folder
 * afterwards. It checks the teach record and class register services against the database created
 * there.
 */
using System;
using System.IO;
using System.Linq;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Services;
using Xunit;

namespace TeldaRia.Tests.Data
{
    [CollectionDefinition("Data", DisableParallelization = true)]
    public class DataCollection { }

    /// <summary>Each test gets its own database: the program's db\ folder under a temp GlobalVariant.Root.</summary>
    [Collection("Data")]
    public class ServicesTests : IDisposable
    {
        private readonly string _oldRoot = GlobalVariant.Root;
        private readonly string _root = Path.Combine(Path.GetTempPath(), "teldaria-db-" + Guid.NewGuid().ToString("N"));

        public ServicesTests() { GlobalVariant.Root = _root; }

        public void Dispose()
        {
            GlobalVariant.Root = _oldRoot;
            // The folder exists by now, because the service calls in each test create the database
            // under it.
            Directory.Delete(_root, true);
        }

        [Fact]
        public void TeachRecordInsertThenEndRecordSetsEndTime()
        {
            var service = TeachRecordService.Instance;
            // Insert returns the new record's id. EndRecord then sets EndTime on the record with
            // that id, and GetLastClass reads it back.
            int id = service.Insert(new TeachRecord { StartTime = 100, ClassID = "c1" });
            Assert.True(service.EndRecord(new TeachRecord { TeachID = id, EndTime = 200 }));
            var record = service.GetLastClass();
            Assert.Equal(id, record.TeachID);
            Assert.Equal(200, record.EndTime);
            // The database file is created at db/teldaria.db under the current root on first use.
            Assert.True(File.Exists(Path.Combine(_root, "db", "teldaria.db")));
        }

        [Fact]
        public void ClassRegisterRefusesBadStudentsAndDeletesClassWithStudents()
        {
            var service = ClassManageService.Instance;
            service.InsertClass(new ClassModel { class_id = "1700000000", class_name = "一班" });
            // InsertStudent returns null on success. A number already used and a blank number are
            // refused with error texts.
            Assert.Null(service.InsertStudent(new Student { class_id = "1700000000", student_num = "01", student_name = "张三", card_id = "A1" }));
            Assert.Equal("学号已存在", service.InsertStudent(new Student { class_id = "1700000000", student_num = "01", student_name = "李四", card_id = "A2" }));
            Assert.Equal("学号不能为空", service.InsertStudent(new Student { class_id = "1700000000", student_num = " ", student_name = "李四", card_id = "A2" }));
            // Refused students are not stored, so the class holds only the first student.
            Assert.Equal("张三", service.GetClassList().Single().studentList.Single().student_name);
            service.DeleteClass(new ClassModel { class_id = "1700000000" });
            Assert.Empty(service.GetClassList());
            Assert.Empty(service.GetStudentList());
        }
    }
}
