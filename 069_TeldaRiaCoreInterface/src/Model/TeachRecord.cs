/*
 * A teaching session with int start and end times and its class ID.
 */
namespace TeldaRia.Core.Interface.Model
{
    public class TeachRecord
    {
        public int TeachID { get; set; }
        public int StartTime { get; set; }
        public int EndTime { get; set; }
        public string ClassID { get; set; }
    }
}
