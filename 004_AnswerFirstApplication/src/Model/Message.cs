namespace AnswerFirst.Application.Model
{
    /// <summary>
    /// A message posted to the node service; HttpClient leaves null members out.
    /// </summary>
    public class Message
    {
        public string type { get; set; }
    }
}
