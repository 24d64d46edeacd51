using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Tracks
{
    /// <summary>
    /// The reply of a thumbnail upload: the uploaded image.
    /// </summary>
    public class UploadThumbnailObject
    {
        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
