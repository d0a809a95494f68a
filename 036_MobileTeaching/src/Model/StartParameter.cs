using Newtonsoft.Json;

namespace MobileTeaching.Model
{
    /// <summary>
    /// The start argument 059 builds: {'parent','userid','classid','skin'}, read under the names
    /// this program uses.
    /// </summary>
    public class StartParameter
    {
        [JsonProperty("parent")]
        public int MainProcessId { get; set; }

        [JsonProperty("userid")]
        public string TeacherId { get; set; }

        [JsonProperty("classid")]
        public string ClassName { get; set; }

        [JsonProperty("skin")]
        public string SkinName { get; set; }
    }
}
