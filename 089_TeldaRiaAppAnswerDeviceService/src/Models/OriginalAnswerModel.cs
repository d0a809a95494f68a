namespace TeldaRia.App.AnswerDevice.Models
{
    /// <summary>
    /// An answer as the receiver reports it: the card and the keys pressed.
    /// </summary>
    public class OriginalAnswerModel
    {
        public string CardID { get; set; }
        public string Answer { get; set; }
    }
}
