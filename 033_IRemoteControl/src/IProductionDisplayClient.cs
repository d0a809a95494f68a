namespace IRemoteControl
{
    /// <summary>
    /// The unit of angle is not stated. Close, rotation and paging each have an Is*Command
    /// predicate, but start has none. pk is passed as a plain string.
    /// </summary>
    public interface IProductionDisplayClient
    {
        /// <summary>
        /// 通知node进入开始状态
        /// </summary>
        /// <param name="pk">that.quality的id</param>
        /// <returns></returns>
        bool SetStartState2Node(string pk);

        /// <summary>
        /// 通知node节点开始按照fb角度进行旋转
        /// </summary>
        /// <param name="angle">角度</param>
        /// <returns></returns>
        bool SetRotationState2Node(double angle);

        /// <summary>
        /// 通知node节点开始翻页
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        bool SetPagingState2Node(string pk);

        /// <summary>
        /// 通知node节点关闭
        /// </summary>
        /// <returns></returns>
        bool SetCloseState2Node();

        /// <summary>
        /// 是否为关闭的命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IsCloseCommand(string command);

        /// <summary>
        /// 是否为旋转的命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IsRotationCommand(string command);

        /// <summary>
        /// 是否为翻页的命令
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        bool IsPagingCommand(string command);
    }
}
