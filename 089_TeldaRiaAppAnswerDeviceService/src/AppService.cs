/*
 * Drives one answer receiver. The lazily built instance opens the device. PostQuestion starts a
 * question and resets the per-question answers. OnEventData turns each receiver report into an
 * AnswerModel for a student of the current class and raises the static events. SaveAnswerData
 * turns the page's JSON into question and answer records through QARecordService.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AnswerDeviceStandIn;
using Newtonsoft.Json;
using TeldaRia.App.AnswerDevice.Models;
using TeldaRia.Core.Common;
using TeldaRia.Core.Common.Extension;
using TeldaRia.Core.Interface;
using TeldaRia.Core.Interface.Model;
using TeldaRia.Core.Services;

namespace TeldaRia.App.AnswerDevice.Service
{
    /// <summary>
    /// 答题器服务: opens the receiver, matches the answers it reports to the students of the
    /// current class by card id and hands them to the answering windows through the static events.
    /// </summary>
    public class AppService : IAppService
    {
        /// <summary>
        /// The default thread-safety mode of Lazy lets only one thread run the constructor, so the
        /// device is opened once.
        /// </summary>
        private static readonly Lazy<AppService> _instance = new Lazy<AppService>(() => new AppService());

        public static AppService Instance { get { return _instance.Value; } }

        /// <summary>Every answer the receiver reports, known card or not.</summary>
        public static event Action<OriginalAnswerModel> submitAnswer;

        /// <summary>The answers of the current question so far, one per student.</summary>
        public static event Action<List<AnswerModel>> GetAnsweredList;

        /// <summary>
        /// Holds at most one answer per card. PostQuestion swaps in a new list and OnEventData
        /// fills it, possibly on the receiver's own thread. AnswersList is separate, and this class
        /// only resets it.
        /// </summary>
        private List<AnswerModel> _answers = new List<AnswerModel>();

        private AppService()
        {
            AnswerDevice = new AnswerReceiver();
            AnswerDevice.EventData = OnEventData;
            AnswerDevice.Init();
            if (AnswerDevice.EnumDevices())
                AnswerDevice.OpenDevice();
        }

        public IAnswerDevice AnswerDevice { get; private set; }

        public List<AnswerModel> AnswersList { get; set; }

        public string CaptureImagePath { get; set; }

        public string BeginTime { get; set; }

        public string EndTime { get; set; }

        public void SendMessagetoWindowClose(string appKey)
        {
            // ToList takes the matching forms first, because closing a form removes it from
            // OpenForms. Invoke runs Close on each form's UI thread and waits.
            foreach (var frm in Application.OpenForms.Cast<Form>().Where(f => f.Name == appKey).ToList())
                frm.Invoke(new Action(frm.Close));
        }

        public void PostQuestion(WorkMode mode, string param, string key, ref bool isPost)
        {
            // The device assigns isPost, which is passed on as out. Only an accepted question
            // resets the answers and sets BeginTime, in the current culture's default format.
            AnswerDevice.PostQuestion(mode, param, key, out isPost);
            if (isPost)
            {
                _answers = new List<AnswerModel>();
                BeginTime = DateTime.Now.ToLocalTime().ToString();
            }
        }

        public void DataClear(IAppService service)
        {
            // Resets the service passed in, which need not be this one; BeginTime is left
            // unchanged.
            service.AnswersList = new List<AnswerModel>();
            service.CaptureImagePath = null;
            service.EndTime = null;
        }

        public void StartProcess(out string path)
        {
            var dir = Path.Combine(GlobalVariant.UserDir ?? GlobalVariant.TempDir, "Capture");
            Directory.CreateDirectory(dir);
            path = Path.Combine(dir, DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".png");
            // Only the primary screen is captured, at its full bounds. The Graphics is disposed
            // before the save and the bitmap after it.
            var bounds = Screen.PrimaryScreen.Bounds;
            using (var bmp = new Bitmap(bounds.Width, bounds.Height))
            {
                using (var g = Graphics.FromImage(bmp))
                    g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                bmp.Save(path, ImageFormat.Png);
            }
        }

        /// <summary>
        /// The question is keyed by its start second; saved again, its answers are replaced.
        /// </summary>
        public void SaveAnswerData(string answersJson)
        {
            var collection = JsonConvert.DeserializeObject<AnswersCollection>(answersJson);
            var question = new QuestionRecord
            {
                QuestionID = DateTime.Parse(collection.BeginTime).ToUnixStamp(),
                QuestionType = collection.QuestionType,
                StartTime = DateTime.Parse(collection.BeginTime).ToUnixStamp(),
                EndTime = DateTime.Parse(collection.EndTime).ToUnixStamp(),
                ImagePath = collection.CaptureImagePath,
                Answers = collection.AnswerResult,
                TeachID = GlobalVariant.TeachRecordID
            };
            if (QARecordService.Instance.CheckQuestionRecordByID(question.QuestionID))
                QARecordService.Instance.UpdateQuestionRecord(question);
            else
                QARecordService.Instance.InsertQuestionRecord(question);
            // A null AnswersList gives no answer records. int.Parse throws on a CostTime or
            // AnswerStatus that is not a whole number. IsTrue is an exact, case-sensitive match,
            // so "BA" against "AB" counts as wrong.
            QARecordService.Instance.InsertAnswerRecordList((collection.AnswersList ?? new List<AnswerModel>()).Select(a => new AnswerRecord
            {
                student = new Student { card_id = a.CardID, student_name = a.StudentName, student_num = a.StudentNumber, student_id = a.StudentID },
                CostTime = int.Parse(a.CostTime),
                Answers = a.Answer,
                Status = int.Parse(a.AnswerStatus),
                IsTrue = a.Answer == collection.AnswerResult,
                QuestionRecord = question
            }).ToList());
        }

        /// <summary>
        /// The receiver's report. An answer of a card in the current class replaces that student's
        /// earlier answer; the answered list goes out before the answer itself, so a window that
        /// stops on the last answer already holds it.
        /// </summary>
        private void OnEventData(int device, CALLBACK_DATA kind, int milliseconds, string data)
        {
            if (kind != CALLBACK_DATA.MSG_ANSWER_DATA)
                return;
            // Splitting at the first comma keeps any later commas in the answer: "C1,A,B" gives
            // card "C1" and answer "A,B", and "C1" alone gives an empty answer.
            var parts = data.Split(new[] { ',' }, 2);
            var answer = new OriginalAnswerModel { CardID = parts[0], Answer = parts.Length > 1 ? parts[1] : "" };
            // With no current class or no student list there is no student, so the answer only
            // goes to submitAnswer.
            var student = GlobalVariant.CurrentClass?.studentList?.FirstOrDefault(s => s.card_id == answer.CardID);
            if (student != null)
            {
                // Removing the card's earlier entry keeps the latest answer per student, now at
                // the end of the list.
                _answers.RemoveAll(a => a.CardID == answer.CardID);
                // CostTime is in whole seconds by integer division: 2500 ms after the question was
                // posted gives "2".
                _answers.Add(new AnswerModel
                {
                    Answer = answer.Answer,
                    AnswerStatus = "1",
                    CardID = answer.CardID,
                    CostTime = (milliseconds / 1000).ToString(),
                    QuestionType = GlobalVariant.CurrentWorkMode,
                    StudentName = student.student_name,
                    StudentNumber = student.student_num,
                    StudentID = student.student_id
                });
                // Handlers get a copy, so later answers do not change a list they already hold.
                GetAnsweredList?.Invoke(new List<AnswerModel>(_answers));
            }
            submitAnswer?.Invoke(answer);
        }
    }
}
