using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Tracks
{
    /// <summary>
    /// The reply of a submitted track: the new track.
    /// </summary>
    public class SubmitTrackObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
