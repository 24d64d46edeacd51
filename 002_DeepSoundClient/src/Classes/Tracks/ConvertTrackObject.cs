using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Tracks
{
    /// <summary>
    /// The reply of a track conversion: the converted track.
    /// </summary>
    public class ConvertTrackObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
