/*
 * Contract to start a node executable with arguments and a local IP, stop it, and set media
 * options.
 */
namespace INodeService
{
    /// <summary>
    /// 本地课堂Node服务.
    /// </summary>
    public interface INodeService
    {
        void StartNodeService(string nodeExeFileFullName, string argument, string localIP);

        void StopNodeService();

        void SetMediaServiceConfig(string ffmpegCmd, string dataDir);
    }
}
