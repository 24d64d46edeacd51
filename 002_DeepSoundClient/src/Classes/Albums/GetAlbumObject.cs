using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Albums
{
    /// <summary>
    /// The reply of the get-album call: the album.
    /// </summary>
    public class GetAlbumObject
    {
        [JsonProperty("api_status")] public string ApiStatus { get; set; }

        [JsonProperty("data")] public DataAlbumsObject Data { get; set; }
    }
}
