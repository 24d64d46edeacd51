using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Event
{
    /// <summary>
    /// The reply of the join-event call: the data the server gives back.
    /// </summary>
    public class JoinEventObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
