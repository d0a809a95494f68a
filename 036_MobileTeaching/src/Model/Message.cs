using Newtonsoft.Json;

namespace MobileTeaching.Model
{
    /// <summary>
    /// A message posted to node (TeldaRia.Core.Common.HttpClient.Post); Type is its "type".
    /// Members go out in the node's lower-case names.
    /// </summary>
    public class Message : TeldaRia.Core.Interface.Model.Message
    {
        [JsonIgnore]
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
    }

    /// <summary>
    /// The slideshow's state for the phone's presenter remote.
    /// </summary>
    public class Presenter : Message
    {
        [JsonProperty("currentPage")]
        public string CurrentPage { get; set; }

        [JsonProperty("pageCount")]
        public string PageCount { get; set; }

        [JsonProperty("id")]
        public string ID { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("changed")]
        public string Changed { get; set; }
    }
}

namespace MobileTeaching.Implements.Model
{
    /// <summary>
    /// The key a phone pairs with (empty: the old key has expired).
    /// </summary>
    public class SetRemoteKey : MobileTeaching.Model.Message
    {
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
