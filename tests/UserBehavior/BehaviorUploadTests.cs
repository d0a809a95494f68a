/*
 * Saves one behaviour record locally, then uploads it to a local FTP server that has two target
 * folders. The Stat/Name folder is blocked by a plain file, so the first upload reaches only
 * Stat/Task and the local file stays. Once the blocker is removed, a second upload reaches
 * Stat/Name and the local file is deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using BasicBehaviorRecord;
using BasicBehaviorRecord.Interface;
using BasicBehaviorRecord.Interface.Model;
using Xunit;

namespace TeldaRia.Tests.UserBehavior
{
    public class BehaviorUploadTests
    {
        [Fact]
        public void SavedRecordsGoToBothFtpFoldersAndAreDeletedOnlyWhenBothArrived()
        {
            // The FTP port comes from the same config file in the output folder that BasicBehavior
            // uses.
            var cfg = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "userdatasvrinf.xml"));
            var local = Path.Combine(Path.GetTempPath(), "ua-" + Guid.NewGuid().ToString("N"));
            using (var ftp = new FtpServer(int.Parse(cfg.Element("port").Value), "statuploader", "<FTP_PASSWORD>"))
            {
                IBasicBehavior b = new BasicBehavior { AppId = "Tools", UserId = "u2", UserActionPath = local, CurrentVersion = "1.0" };
                b.AddRecord(new RecordInfo { Key = "Open", ActId = "1", ActTime = DateTime.Now });
                b.Save2Local();
                // Save2Local left exactly one file, whose name is reused on the server side.
                var name = Path.GetFileName(Directory.GetFiles(local)[0]);
                var date = DateTime.Now.ToString("yyyy-MM-dd");
                Directory.CreateDirectory(Path.Combine(ftp.Root, "Stat"));
                File.WriteAllText(Path.Combine(ftp.Root, "Stat", "Name"), "");   // the Name folder can't be made

                b.Upload2Server();
                // Uploads are grouped by AppId and the current date.
                Assert.True(File.Exists(Path.Combine(ftp.Root, "Stat", "Task", "Tools", date, name)));
                Assert.True(File.Exists(Path.Combine(local, name)));

                File.Delete(Path.Combine(ftp.Root, "Stat", "Name"));
                b.Upload2Server();
                Assert.True(File.Exists(Path.Combine(ftp.Root, "Stat", "Name", "Tools", date, name)));
                // Deletion happens only after both folders hold the file.
                Assert.False(File.Exists(Path.Combine(local, name)));
            }
            Directory.Delete(local, true);
        }
    }
}
