namespace TeldaRia.View.Main
{
    /// <summary>
    /// A state message of node's /messages/admin stream, such as {type:"ScreenBroadcast", on:true}.
    /// </summary>
    public class ScreenBroadcastMsg
    {
        public string type { get; set; }

        public string on { get; set; }
    }
}
