using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Tracks
{
    /// <summary>
    /// The reply of the import call: the track imported from the link.
    /// </summary>
    public class ImportTrackObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
