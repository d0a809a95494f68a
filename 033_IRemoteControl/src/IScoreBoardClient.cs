using System;

namespace IRemoteControl
{
    /// <summary>
    /// CloseToNode and SyncTeamsToNode both take the whole team array, while ShowToNode takes none.
    /// </summary>
    public interface IScoreBoardClient
    {
        /// <summary>
        /// 接受到数据后触发
        /// </summary>
        event Action<string> DataReceived;

        /// <summary>
        /// 关闭计分板
        /// </summary>
        /// <returns></returns>
        bool CloseToNode(TeamInfo[] teams);

        /// <summary>
        /// 显示计分板
        /// </summary>
        /// <returns></returns>
        bool ShowToNode();

        /// <summary>
        /// 同步队伍信息
        /// </summary>
        /// <returns></returns>
        bool SyncTeamsToNode(TeamInfo[] teams);
    }
}
