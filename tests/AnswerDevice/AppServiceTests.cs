using System.Collections.Generic;
using AnswerDeviceStandIn;
using TeldaRia.App.AnswerDevice.Models;
using TeldaRia.App.AnswerDevice.Service;
using TeldaRia.Core.Common;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;
using Xunit;

namespace TeldaRia.Tests.AnswerDevice
{
    [Collection("AnswerDevice")]
    public class AppServiceTests
    {
        [Fact]
        public void CardAnswersAreMatchedToStudentsOfTheCurrentClass()
        {
            GlobalVariant.CurrentClass = new ClassModel { class_id = "1", class_name = "一班", studentList = new List<Student> {
                new Student { student_id = 7, student_num = "01", student_name = "张三", card_id = "C1" } } };
            var service = AppService.Instance;
            var ok = false;
            service.PostQuestion(WorkMode.ASingle, "", "AnswerVote", ref ok);
            Assert.True(ok);
            List<AnswerModel> answered = null;
            var submitted = new List<string>();
            System.Action<List<AnswerModel>> onList = l => answered = l;
            System.Action<OriginalAnswerModel> onSubmit = a => submitted.Add(a.CardID);
            AppService.GetAnsweredList += onList;
            AppService.submitAnswer += onSubmit;
            try
            {
                Assert.True(AnswerReceiver.Current.Press("C1", "A"));
                Assert.True(AnswerReceiver.Current.Press("C1", "B"));
                Assert.True(AnswerReceiver.Current.Press("X9", "C"));
                service.AnswerDevice.StopAnswer();
                Assert.False(AnswerReceiver.Current.Press("C1", "D"));
            }
            finally
            {
                AppService.GetAnsweredList -= onList;
                AppService.submitAnswer -= onSubmit;
            }
            var one = Assert.Single(answered);
            Assert.Equal(new[] { "B", "1", "张三", "01" }, new[] { one.Answer, one.AnswerStatus, one.StudentName, one.StudentNumber });
            Assert.Equal(7, one.StudentID);
            Assert.Equal(new[] { "C1", "C1", "X9" }, submitted);
        }
    }
}
