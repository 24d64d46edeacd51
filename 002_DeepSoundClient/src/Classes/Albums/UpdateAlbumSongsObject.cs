using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DeepSoundClient.Classes.Albums
{
    /// <summary>
    /// The reply of the update-album-songs call.
    /// </summary>
    public class UpdateAlbumSongsObject
    {
        [JsonProperty("api_status")] public string ApiStatus { get; set; }

        [JsonProperty("data")] public JObject Data { get; set; }
    }
}
