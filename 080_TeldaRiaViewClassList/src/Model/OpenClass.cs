/*
 * Holds string values for a user id, class id, IP address, finshClassTime and compelFlag.
 */
namespace TeldaRia.View.ClassList.Model
{
    public class OpenClass
    {
        public string userId { get; set; }
        public string classId { get; set; }
        public string ipAddr { get; set; }
        public string finshClassTime { get; set; }
        public string compelFlag { get; set; }
    }
}
