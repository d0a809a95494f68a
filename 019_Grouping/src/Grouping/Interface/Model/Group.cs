/*
 * Holds a group's numeric identifier and display name, with no behavior.
 */
namespace Grouping.Interface.Model
{
    public class Group
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
