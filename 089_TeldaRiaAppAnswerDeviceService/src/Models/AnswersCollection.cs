using System.Collections.Generic;

namespace TeldaRia.App.AnswerDevice.Models
{
    /// <summary>
    /// One question and its answers, as SaveAnswerData takes it (JSON). AnswerResult is the
    /// question's answer (for a roll call, the chosen student's id).
    /// </summary>
    public class AnswersCollection
    {
        public string QuestionType { get; set; }
        public string SumStudents { get; set; }
        public string BeginTime { get; set; }
        public string EndTime { get; set; }
        public string CaptureImagePath { get; set; }
        public string AnswerResult { get; set; }
        public List<AnswerModel> AnswersList { get; set; }
    }
}
