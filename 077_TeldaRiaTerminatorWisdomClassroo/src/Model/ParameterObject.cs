/*
 * Holds the host, uid and process ids parsed from the release argument's JSON.
 */
namespace TeldaRia.Terminator.WisdomClassroom.Model
{
    public class ParameterObject
    {
        public string Host;
        public string Uid;
        public string[] ProcessIds;
    }
}
