namespace IRemoteControl
{
    /// <summary>
    /// Unlike IAnswerFirstClient, EvaluateToNode here takes no round id or start time, and its
    /// score has no documented range. RandomSelectCompletedToNode takes uname before uid, the
    /// reverse of EvaluateToNode.
    /// </summary>
    public interface IRandomCallClient
    {
        /// <summary>
        /// 关闭点名器
        /// </summary>
        /// <returns></returns>
        bool CloseToNode();

        /// <summary>
        /// 点名器进入准备状态
        /// </summary>
        /// <returns></returns>
        bool ReadyToNode();

        /// <summary>
        /// 进入计时状态
        /// </summary>
        /// <returns></returns>
        bool RandomSelectToNode();

        /// <summary>
        /// 进入计时完成状态
        /// </summary>
        /// <param name="uname">学生名称</param>
        /// <param name="uid">学生id</param>
        /// <returns></returns>
        bool RandomSelectCompletedToNode(string uname, string uid);

        /// <summary>
        /// 发起
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="uname"></param>
        /// <param name="score"></param>
        /// <returns></returns>
        bool EvaluateToNode(string uid, string uname, int score);
    }
}
