/*
 * Tells node that the textbook is shown, or closed with its teams.
 */
namespace IRemoteControl
{
    /// <summary>
    /// 备课本客户端
    /// </summary>
    public interface ITextbookClient
    {
        bool CloseToNode(TeamInfo[] teams);

        bool ShowToNode();
    }
}
