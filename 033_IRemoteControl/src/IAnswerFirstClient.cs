namespace IRemoteControl
{
    /// <summary>
    /// Each method reports success as a bool. EvaluateToNode documents score as -1 to 1, and
    /// ReadyToNode needs the round id.
    /// </summary>
    public interface IAnswerFirstClient
    {
        /// <summary>
        /// 关闭抢答系统
        /// </summary>
        /// <returns></returns>
        bool CloseToNode();

        /// <summary>
        /// 抢答系统进入准备状态
        /// </summary>
        /// <returns></returns>
        bool ReadyToNode(string id);

        /// <summary>
        /// 评价命令
        /// </summary>
        /// <param name="id">环节的id</param>
        /// <param name="startTime"></param>
        /// <returns></returns>
        /// <param name="uid">用户的id</param>
        /// <param name="uname">用户的名称</param>
        /// <param name="score">分数的取值范围[-1,1]</param>
        /// <returns></returns>
        bool EvaluateToNode(string id, long startTime, string uid, string uname, int score);
    }
}
