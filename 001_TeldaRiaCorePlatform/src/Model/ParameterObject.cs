/*
 * Carries host, user id and process ids serialized for the cleanup tool.
 */
namespace TeldaRia.Core.Platform.Model
{
    public class ParameterObject
    {
        public string Host;
        public string Uid;
        //进程id列表
        public string[] ProcessIds;
    }
}
