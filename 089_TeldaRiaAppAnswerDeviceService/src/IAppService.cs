using System.Collections.Generic;
using TeldaRia.App.AnswerDevice.Models;
using TeldaRia.Core.Interface;

namespace TeldaRia.App.AnswerDevice.Service
{
    /// <summary>
    /// 答题器服务: the answer device and the data of the current question.
    /// </summary>
    public interface IAppService
    {
        IAnswerDevice AnswerDevice { get; }

        List<AnswerModel> AnswersList { get; set; }

        string CaptureImagePath { get; set; }

        string BeginTime { get; set; }

        string EndTime { get; set; }

        /// <summary>Closes the open windows named after the given application key.</summary>
        void SendMessagetoWindowClose(string appKey);

        /// <summary>Posts a question to the device; isPost tells whether it was accepted.</summary>
        void PostQuestion(WorkMode mode, string param, string key, ref bool isPost);

        /// <summary>Clears the given service's question data before a new question.</summary>
        void DataClear(IAppService service);

        /// <summary>Captures the screen into a file and gives its path.</summary>
        void StartProcess(out string path);

        /// <summary>Saves a question and its answers, given as the JSON of an AnswersCollection.</summary>
        void SaveAnswerData(string answersJson);
    }
}
