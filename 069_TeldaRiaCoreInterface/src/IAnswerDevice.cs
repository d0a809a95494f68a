/*
 * Defines the contract for a classroom answer device and the question modes it accepts. A caller
 * posts a question with a WorkMode, a parameter string and a key, and learns through the out flag
 * whether it was posted. Results come back through the EventData delegate, whose CALLBACK_DATA
 * argument tells which kind of message arrived. The device also keeps a card-ID whitelist that can
 * be enabled, disabled, filled, queried and trimmed.
 */
using System;
using System.Collections.Generic;
using TeldaRia.Core.Interface.Model;

namespace TeldaRia.Core.Interface
{
    public enum WorkMode
    {
        ASingle = 0x01,
        AMultiple = 0x41,
        ATorF = 0x81,
        AFirst = 0xC1,
        MSingle = 0x02,
        MMutiple = 0x42,
        MTorF = 0x82,
        MFirst = 0xC2,
        MutiplePaper = 0x03,
        AVote = 0xA1,
        RollCall = 0xA2,
        SubmitAnswer = 0xA3,
        /// <summary>
        /// The Chinese-named members below start at 0x100 and count up by one, so 多选题 is 0x101 and
        /// 文本抢答 is 0x109, above every other code here.
        /// </summary>
        Other = 0x00,
        /// <summary>
        /// Question types by the names the classroom record stores (question_type) and reads.
        /// </summary>
        单选题 = 0x100, 多选题, 判断题, 投票, 抢答, 点名, 客观题抢答, 客观题多选题抢, 判断题抢答, 文本抢答
    }

    public interface IAnswerDevice
    {
        void Init();

        void CheckDevice(out bool isCheck);

        bool EnumDevices();

        void OpenDevice();

        void CloseDevice();

        void CloseDevice2();

        void EnableWhiteList();

        void DenableWhiteList();

        void RemoveFromWhiteList(string cardId);

        DeviceStatus GetDeviceStatus();

        void AddWhiteList(List<string> cardIdList);

        List<string> GetWhiteList();

        void StopAnswer();

        void PostQuestion(WorkMode mode, string param, string key, out bool isPost);

        Action<int, CALLBACK_DATA, int, string> EventData { get; set; }
    }
}
