/*
 * Message that toggles a screen broadcast, with a fixed type. Size and bitrate are nullable, so
 * the null-ignoring serializer leaves them out when unset.
 */
namespace NodeService.Model
{
    public class ScreenBroadcast : Message
    {
        public override string type
        {
            get { return "ScreenBroadcast"; }
        }
        public bool on { get; set; }
        public string url { get; set; }
        public int? bitrate { get; set; }
        public int? width { get; set; }
        public int? height { get; set; }
        public string ffmpeg { get; set; }
        public string vlc { get; set; }
    }
}
