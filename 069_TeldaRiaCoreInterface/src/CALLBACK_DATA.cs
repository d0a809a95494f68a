/*
 * Message kinds, numbered 1 to 7, that an IAnswerDevice reports through its EventData callback.
 */
namespace TeldaRia.Core.Interface
{
    public enum CALLBACK_DATA
    {
        MSG_PULLEDOUT = 1,
        MSG_TEST_DATA = 2,
        MSG_ANSWER_DATA = 3,
        MSG_ATTENCE_DATA = 4,
        MSG_REGISTER_DATA = 5,
        MSG_ERROR = 6,
        MSG_VRITIME = 7,
    }
}
