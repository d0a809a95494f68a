/*
 * Message carrying an ffmpeg command and a data directory, with a fixed type.
 */
namespace NodeService.Model
{
    public class MediaServiceConfig : Message
    {
        public override string type
        {
            get { return "MediaServiceConfig"; }
        }
        public string ffmpegCmd;
        public string dataDir;
    }
}
