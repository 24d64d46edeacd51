using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Tracks
{
    /// <summary>
    /// The reply of a track added to a list or a mode: the track it acted on.
    /// </summary>
    public class AddModeTrackObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
