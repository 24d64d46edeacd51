using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Tracks
{
    /// <summary>
    /// The reply of a track edit: the edited track.
    /// </summary>
    public class EditTrackObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
