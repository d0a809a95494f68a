/*
 * Carries the host, user id and running process ids that App serializes for the cleanup tool.
 */
namespace TeldaRia.Core.Platform.Model
{
    public class ParameterObject
    {
        public string Host;
        public string Uid;
        public string[] ProcessIds;
    }
}
