/*
 * A question record tied to a TeachRecord through TeachID, with int start and end times, an image
 * path and its answers.
 */
namespace TeldaRia.Core.Interface.Model
{
    public class QuestionRecord
    {
        public int QuestionID { get; set; }
        public string QuestionType { get; set; }
        public int StartTime { get; set; }
        public int EndTime { get; set; }
        public string ImagePath { get; set; }
        public string Answers { get; set; }
        public int TeachID { get; set; }
    }
}
