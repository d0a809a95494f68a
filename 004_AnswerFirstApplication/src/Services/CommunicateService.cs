using System.Text;

namespace AnswerFirst.Application.Services
{
    /// <summary>
    /// Posts a Race message to the node service.
    /// </summary>
    public static class CommunicateService
    {
        public static string Post(string source, Model.AnswerFirst message)
        {
            return HttpClient.Post(source, message, Encoding.UTF8);
        }
    }
}
