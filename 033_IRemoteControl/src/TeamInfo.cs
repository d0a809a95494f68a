/*
 * Holds a team's id, name and score; score is nullable, so it can be absent.
 */
namespace IRemoteControl
{
    public class TeamInfo
    {
        public int tid { get; set; }

        public string name { get; set; }

        public int? score { get; set; }
    }
}
