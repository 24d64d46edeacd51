using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Tracks
{
    /// <summary>
    /// The reply of a track upload: the uploaded file.
    /// </summary>
    public class UploadTrackObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
