using System.Collections.Generic;
using DeepSoundClient.Classes.Global;
using Newtonsoft.Json;

namespace DeepSoundClient.Classes.Albums
{
    /// <summary>
    /// The reply of the get-album-songs call: the album's tracks.
    /// </summary>
    public class GetAlbumSongsObject
    {
        [JsonProperty("api_status")] public string ApiStatus { get; set; }

        [JsonProperty("data")] public List<SoundDataObject> Data { get; set; }
    }
}
