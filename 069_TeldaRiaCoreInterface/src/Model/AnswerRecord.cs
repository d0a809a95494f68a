/*
 * One student's answer to one QuestionRecord, with cost time, answer text, a status code and
 * correctness.
 */
namespace TeldaRia.Core.Interface.Model
{
    public class AnswerRecord
    {
        public Student student { get; set; }

        public int CostTime { get; set; }

        public string Answers { get; set; }

        public int Status { get; set; }

        public bool IsTrue { get; set; }
        
        public QuestionRecord QuestionRecord { get; set; }
    }
}
