/*
 * Saves one behaviour record locally and reads back the XML file it writes, checking the app name,
 * the key and the serialized data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BasicBehaviorRecord;
using BasicBehaviorRecord.Interface;
using BasicBehaviorRecord.Interface.Model;
using Xunit;

namespace TeldaRia.Tests.Parts
{
    public class BehaviorRecordTests
    {
        [Fact]
        public void Save2LocalWritesUserActionsXmlWithRecords()
        {
            var dir = ProcessTests.TempDir();
            IBasicBehavior b = new BasicBehavior { AppId = "Tools", UserId = "u1", UserActionPath = dir, CurrentVersion = "1.0" };
            b.AddRecord(new RecordInfo { Key = "Open", ActId = "7", ActTime = DateTime.Now, Value = new Dictionary<string, string> { { "a", "b" } } });
            b.Save2Local();
            // The file name starts with the user id and an underscore, and Single requires exactly
            // one such file.
            var xml = XElement.Load(Directory.GetFiles(dir, "u1_*.xml").Single());
            var item = xml.Element("UserActionList").Elements("UserActionItem").Single();
            Assert.Equal("Tools", xml.Element("AppName").Value);
            // The action key joins ActId and Key with an underscore: "7" and "Open" give "7_Open".
            Assert.Equal("7_Open", item.Element("ActKey").Value);
            // The Value dictionary is stored as a JSON object.
            Assert.Equal("{\"a\":\"b\"}", item.Element("UserActionData").Value);
            Directory.Delete(dir, true);
        }
    }
}
