namespace TeldaRia.App.AnswerDevice.Models
{
    /// <summary>
    /// One student's answer to the current question; AnswerStatus "1" answered, "0" not submitted.
    /// </summary>
    public class AnswerModel
    {
        public string Answer { get; set; }
        public string AnswerStatus { get; set; }
        public string CardID { get; set; }
        public string CostTime { get; set; }
        public string QuestionType { get; set; }
        public string StudentName { get; set; }
        public string StudentNumber { get; set; }
        public int StudentID { get; set; }
    }
}
