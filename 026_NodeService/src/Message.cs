/*
 * Base message shape whose type, error and result become JSON keys.
 */
namespace NodeService
{
    public class Message
    {
        public virtual string type { get; set; }
        public object error { get; set; }
        public object result { get; set; }
    }
}
